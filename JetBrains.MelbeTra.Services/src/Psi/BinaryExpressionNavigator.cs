/*
 * Finds the binary expression that holds a given expression as its left or right operand when the
 * operator kind is not known in advance. Each method asks the per-operator navigators in a fixed
 * order, from conditional-or down to multiplicative, and returns the first non-null answer as an
 * IElement. When none of them matches, the result is null.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // BinaryExpressionNavigator

    public sealed class BinaryExpressionNavigator
    {
        private BinaryExpressionNavigator() { }
      

        /// <summary>
        /// Order matters only if a parent could pass more than one navigator's stub check; in that
        /// case the navigator earlier in the list wins.
        /// </summary>
        public static Psi.IElement GetByLeftOperand(IExpression param)
        {
            IElement result = null;

            // This method does no null check of its own; it passes the input unchanged to each
            // navigator in turn.
            result = ConditionalOrExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = ConditionalAndExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseInclusiveOrExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseExclusiveOrExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseAndExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = EqualityExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = RelationalExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = ShiftExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = AdditiveExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = MultiplicativeExpressionNavigator.GetByLeftOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));

            // Reached only when all ten navigators returned null, so this always returns null.
            return ((Psi.IElement)(result));
        }
        /// <summary>
        /// Runs the same ten-step cascade in the same order, but calls each navigator's
        /// GetByRightOperand.
        /// </summary>
        public static Psi.IElement GetByRightOperand(IExpression param)
        {
            IElement result = null;

            result = ConditionalOrExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            // Take an expression held as CSHARP_OP2 by a ConditionalAndExpressionStub: the
            // conditional-or call above returned null because the parent type differs, and this
            // call returns that parent.
            result = ConditionalAndExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseInclusiveOrExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseExclusiveOrExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = BitwiseAndExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = EqualityExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = RelationalExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = ShiftExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = AdditiveExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));
            result = MultiplicativeExpressionNavigator.GetByRightOperand(param);
            if(result != null)
                return ((Psi.IElement)(result));

            // As in the left-operand cascade, reaching this line means the result is null.
            return ((Psi.IElement)(result));
        }
    }

}
