using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.TypeBrowser
{
  /// <summary>
  /// The solution's type browser, a solution component: the implementation registered for the running configuration
  /// (Impl.TypeBrowserImpl, the tool window) is the one GetInstance gives.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.ALL)]
  public abstract class TypeBrowser
  {
    public static TypeBrowser GetInstance(ISolution solution)
    {
      return (TypeBrowser) solution.GetComponent(typeof (TypeBrowser));
    }

    /// <summary>
    /// Shows the browser at the type or type member (null shows it as it stands), taking the focus if activate is set.
    /// A browser with no window of its own shows nothing.
    /// </summary>
    public virtual void Show(IDeclaredElement declaredElement, bool activate)
    {
    }
  }
}
