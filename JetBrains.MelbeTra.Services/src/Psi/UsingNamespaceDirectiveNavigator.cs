/*
 * Returns the using-namespace directive that imports the given reference name. The result is null
 * when the name is null, when its direct parent is another node type, or when the name is held in
 * another role.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UsingNamespaceDirectiveNavigator
    {
        private UsingNamespaceDirectiveNavigator()
        {
        }
        public static Psi.IUsingNamespaceDirective GetByImportedNamespace(Psi.IReferenceName param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UsingNamespaceDirectiveStub)
                {
                    // The namespace-reference role is the only one accepted; a name in any other
                    // slot of the directive gives null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_NAMESPACE_REFERENCE) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUsingNamespaceDirective)parent;
            }
        }
    }
}
