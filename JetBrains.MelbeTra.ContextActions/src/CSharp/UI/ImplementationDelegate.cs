/*
 * A callback type that receives one ITypeElement from the Psi layer.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp.UI
{
  using JetBrains.MelbeTra.Psi;

  public delegate void ImplementationDelegate(ITypeElement element);
}
