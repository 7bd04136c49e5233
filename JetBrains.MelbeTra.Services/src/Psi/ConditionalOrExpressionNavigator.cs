/*
 * Returns the || expression directly above an operand. It returns null when the operand's parent
 * is not a ConditionalOrExpressionStub or holds the operand in the other role.
 * BinaryExpressionNavigator tries this navigator first in both of its cascades.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // ConditionalOrExpressionNavigator

    public sealed class ConditionalOrExpressionNavigator
    {
        private ConditionalOrExpressionNavigator() { }
      

        public static IConditionalOrExpression GetByLeftOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalOrExpressionStub)
            {
                // CSHARP_OP1 marks the left operand.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalOrExpression)(curChild));
        }
        public static IConditionalOrExpression GetByRightOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // Only CSHARP_OP2 is accepted here. Only the immediate parent is checked, so when ||
            // expressions are nested, the innermost one holding the operand is returned.
            if(curChild.parent is Psi.Impl.Tree.ConditionalOrExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalOrExpression)(curChild));
        }
    }

}
