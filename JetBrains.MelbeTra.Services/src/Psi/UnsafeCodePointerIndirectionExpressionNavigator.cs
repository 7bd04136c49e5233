/*
 * Walks from an operand expression to the pointer-indirection expression directly above it. It
 * returns null for a null argument or when the parent is not an indirection stub.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodePointerIndirectionExpressionNavigator
    {
        private UnsafeCodePointerIndirectionExpressionNavigator()
        {
        }
        public static Psi.IUnsafeCodePointerIndirectionExpression GetByOperand(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodePointerIndirectionExpressionStub)
                {
                    // The operand must be in the first-operand role. An expression the parent
                    // holds in any other role gives null rather than the indirection expression,
                    // even though the parent is the right type.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_OP1) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodePointerIndirectionExpression)parent;
            }
        }
    }
}
