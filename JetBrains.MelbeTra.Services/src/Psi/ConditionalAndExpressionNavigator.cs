/*
 * Finds the && expression that holds a given expression as its left or right operand, checking
 * only the direct parent. Both methods follow the same pattern: a null check, a cast to
 * CompositeElement, a test that the parent is a ConditionalAndExpressionStub, then a role
 * comparison.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // ConditionalAndExpressionNavigator

    public sealed class ConditionalAndExpressionNavigator
    {
        private ConditionalAndExpressionNavigator() { }
      

        public static IConditionalAndExpression GetByLeftOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalAndExpressionStub)
            {
                // For an expression in the CSHARP_OP2 slot this returns null, while
                // GetByRightOperand returns the parent.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalAndExpression)(curChild));
        }
        public static IConditionalAndExpression GetByRightOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalAndExpressionStub)
            {
                // Right operand is the CSHARP_OP2 role; any other role gives null.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalAndExpression)(curChild));
        }
    }

}
