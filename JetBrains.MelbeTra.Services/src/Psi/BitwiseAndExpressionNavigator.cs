/*
 * Returns the bitwise-and expression whose left or right operand is the given expression, looking
 * only at the immediate parent. The two methods differ only in the role they require, CSHARP_OP1
 * for left and CSHARP_OP2 for right. BinaryExpressionNavigator calls both methods in its cascades.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // BitwiseAndExpressionNavigator

    public sealed class BitwiseAndExpressionNavigator
    {
        private BitwiseAndExpressionNavigator() { }
      

        public static IBitwiseAndExpression GetByLeftOperand(IExpression param)
        {
            // A null input returns null before the cast is attempted.
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.BitwiseAndExpressionStub)
            {
                // An expression that is the right operand fails this check and returns null, even
                // though its parent is the right stub type.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IBitwiseAndExpression)(curChild));
        }
        public static IBitwiseAndExpression GetByRightOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.BitwiseAndExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IBitwiseAndExpression)(curChild));
        }
    }

}
