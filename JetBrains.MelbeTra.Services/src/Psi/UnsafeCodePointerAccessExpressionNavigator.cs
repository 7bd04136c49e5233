/*
 * Given an expression, returns the pointer member-access expression whose pointer operand it is.
 * The result is null for a null argument, for a parent of another type, or for a child in another
 * role.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodePointerAccessExpressionNavigator
    {
        private UnsafeCodePointerAccessExpressionNavigator()
        {
        }
        public static Psi.IUnsafeCodePointerAccessExpression GetByPointerExpression(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodePointerAccessExpressionStub)
                {
                    // Only the first-operand role counts; a child the parent holds in any other
                    // role returns null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_OP1) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodePointerAccessExpression)parent;
            }
        }
    }
}
