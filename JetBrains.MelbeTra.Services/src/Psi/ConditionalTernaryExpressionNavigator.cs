/*
 * Finds the conditional (?:) expression that directly holds an expression as its condition, its
 * then-result or its else-result. The three methods differ only in the role they require from the
 * ConditionalTernaryExpressionStub parent: CSHARP_OP1 for the condition, CSHARP_OP2 for the then
 * branch and CSHARP_OP3 for the else branch.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // ConditionalTernaryExpressionNavigator

    public sealed class ConditionalTernaryExpressionNavigator
    {
        private ConditionalTernaryExpressionNavigator() { }
      

        public static IConditionalTernaryExpression GetByConditionOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalTernaryExpressionStub)
            {
                // For an expression in either result branch the role is not CSHARP_OP1, so this
                // returns null.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalTernaryExpression)(curChild));
        }
        /// <summary>
        /// Although declared before GetByThenResult, this method checks the third operand role,
        /// CSHARP_OP3.
        /// </summary>
        public static IConditionalTernaryExpression GetByElseResult(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalTernaryExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP3)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalTernaryExpression)(curChild));
        }
        /// <summary>
        /// Checks CSHARP_OP2, the middle operand. Because an expression has a single role in its
        /// parent, it gets a result from at most one of the three methods.
        /// </summary>
        public static IConditionalTernaryExpression GetByThenResult(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ConditionalTernaryExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IConditionalTernaryExpression)(curChild));
        }
    }

}
