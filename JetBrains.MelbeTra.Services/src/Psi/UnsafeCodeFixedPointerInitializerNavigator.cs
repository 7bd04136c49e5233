/*
 * Returns the fixed-pointer initializer whose value slot holds the given expression. The result is
 * null when the argument is null, when its parent is another node type, or when the parent holds
 * it in a different role.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodeFixedPointerInitializerNavigator
    {
        private UnsafeCodeFixedPointerInitializerNavigator()
        {
        }
        public static Psi.IUnsafeCodeFixedPointerInitializer GetByValue(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeFixedPointerInitializerStub)
                {
                    // Being a child is not enough: an expression in any other role of the
                    // initializer yields null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_INITIALIZER_VALUE) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeFixedPointerInitializer)parent;
            }
        }
    }
}
