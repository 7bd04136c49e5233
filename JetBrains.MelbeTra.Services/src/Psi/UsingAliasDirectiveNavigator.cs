/*
 * Returns the using-alias directive whose imported symbol is the given reference name. The result
 * is null when the name is null or is not a direct child of such a directive.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UsingAliasDirectiveNavigator
    {
        private UsingAliasDirectiveNavigator()
        {
        }
        public static Psi.IUsingAliasDirective GetByImportedSymbol(Psi.IReferenceName param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UsingAliasDirectiveStub)
                {
                    // The imported symbol is checked under the type role, so a reference name the
                    // directive holds in any other role returns null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUsingAliasDirective)parent;
            }
        }
    }
}
