/*
 * Maps an operand expression up to the address-of expression that contains it. It returns null
 * unless the operand's direct parent is an address-of stub that holds it in the first-operand
 * role. The class offers only static lookups, and the private constructor stops it from being
 * instantiated.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodeAddressOfExpressionNavigator
    {
        private UnsafeCodeAddressOfExpressionNavigator()
        {
        }
        public static Psi.IUnsafeCodeAddressOfExpression GetByOperand(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                // The cast throws InvalidCastException if the argument is not a CompositeElement.
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeAddressOfExpressionStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_OP1) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeAddressOfExpression)parent;
            }
        }
    }
}
