/*
 * Finds the checked expression that directly wraps an expression by testing the parent's stub type
 * and the child's role.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // CheckedExpressionNavigator

    public sealed class CheckedExpressionNavigator
    {
        private CheckedExpressionNavigator() { }
      

        /// <summary>
        /// Returns the checked expression holding this expression in the role OP, or null
        /// otherwise.
        /// </summary>
        public static ICheckedExpression GetByOperand(IExpression param)
        {
            if(param == null)
                return null;

            // Throws InvalidCastException if the expression object is not a CompositeElement.
            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.CheckedExpressionStub)
            {
                // The role constant is CheckedExpressionStub.OP, which is defined on the stub
                // itself rather than in ChildRole.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.CheckedExpressionStub.OP)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((ICheckedExpression)(curChild));
        }
    }

}
