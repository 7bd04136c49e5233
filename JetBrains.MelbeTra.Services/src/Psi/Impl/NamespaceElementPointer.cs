/*
 * Holds a namespace by strong reference and returns it unchanged, with no validity check.
 */
namespace JetBrains.MelbeTra.Psi.Impl
{
  internal class NamespaceElementPointer : IElementPointer
  {
    private INamespace myNamespace;

    public NamespaceElementPointer(INamespace aNamespace)
    {
      myNamespace = aNamespace;
    }

    public IDeclaredElement DeclaredElement
    {
      get { return myNamespace; }
    }
  }
}
