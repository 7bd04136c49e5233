using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    /// <summary>
    /// Quick fix that replaces a cast expression by its operand, also dropping the parentheses
    /// around the cast and all but one pair around the operand.
    /// </summary>
    internal class RemoveCastFix : FixBase
    {
        private ICastExpression myCastExpression;

        public RemoveCastFix(ICastExpressionNode node)
        {
            // A null node leaves the field null, and IsValid then reports the fix as invalid.
            myCastExpression = node == null ? null : (ICastExpression)node.ToElement();
        }

        public override string Text
        {
            get { return Resources.ResourcesMessages.GetQFixRemoveCast(); }
        }

        protected override bool IsValid
        {
            get { return Valid(myCastExpression); }
        }

        protected override bool IsAvailableEx()
        {
            return true;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            IExpression op = myCastExpression.Op;

            IParenthesizedExpression opParenthized = op as IParenthesizedExpression;
            // Unwraps nested parentheses around the operand down to one pair, so "(T)((x))" yields "(x)";
            // the last pair is kept so that grouping of the operand is preserved.
            while (opParenthized != null)
            {
                if (!(opParenthized.Expression is IParenthesizedExpression))
                    break;

                op = opParenthized.Expression;
                opParenthized = op as IParenthesizedExpression;
            }

            IExpression toReplace = myCastExpression;
            // Climbs outward through every parenthesis enclosing the cast, so "((T)x)" is replaced
            // as a whole and no empty parentheses are left.
            for (IParenthesizedExpression parenthized = ParenthesizedExpressionNavigator.GetByExpression(toReplace);
                 parenthized != null;
                 parenthized = ParenthesizedExpressionNavigator.GetByExpression(parenthized))
            {
                toReplace = parenthized;
            }

            toReplace.ReplaceBy(op);
        }

        protected override ICollection AffectedElements()
        {
            return new IElement[] { myCastExpression };
        }
    }
}
