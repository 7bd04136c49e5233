/*
 * A shell component that maps a declared element to the navigation result for it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace IDE
{
  public interface IObjectBrowser : IShellComponent
  {
    INavigationResult GetNavigationResult(IDeclaredElement declaredElement);
  }
}
