/*
 * Folds a binary Visual Basic expression into a compile-time constant. Both operands are folded
 * first through this same virtual method, which passes the external-reference calculator down, and
 * then the operator token picks one ConstantValue operator. And, Or and Xor use the logical form
 * only when both folded operands are Boolean, and the bitwise form otherwise. AndAlso and OrElse
 * use the logical form whatever the operand types are. A missing operand or operator sign, Is and
 * IsNot, and any token not matched below all give BAD_VALUE.
 */
using System;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class VBBinaryExpressionBase : VBExpressionBase
	{
		#region Constructor

		public VBBinaryExpressionBase(CompositeNodeType type) : base(type)
		{
		}

		#endregion

		/// <summary>
		/// Folding recurses through the operand nodes. If the left operand is itself a binary
		/// expression, such as 2 * 3 in 2 * 3 + 4, it folds to 6 first, and the plus then gives 10.
		/// </summary>
		public override ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
		{
			IVBBinaryExpression thisExpr = (IVBBinaryExpression) this;
			VBExpressionBase left = (VBExpressionBase) thisExpr.LeftExpr;
			VBExpressionBase right = (VBExpressionBase) thisExpr.RightExpr;
			// The direct casts require both operand nodes to derive from VBExpressionBase. A null
			// operand, as in an incomplete expression, makes the whole expression non-constant.
			if (left == null || right == null)
				return ConstantValue.BAD_VALUE;

			ITokenNode opSign = ((IVBBinaryExpressionNode) this).OpSign;
			if (opSign == null)
				return ConstantValue.BAD_VALUE;

			TokenNodeType tokenType = opSign.GetTokenType();
			// Both operands are folded before the operator is checked, so Is and IsNot fold theirs
			// and then discard the results.
			ConstantValue leftValue = left.CompileTimeConstantValueInternal(extCalculator);
			ConstantValue rightValue = right.CompileTimeConstantValueInternal(extCalculator);

			// Reference comparisons never produce a constant.
			if (tokenType == VBTokenType.IS_KEYWORD || tokenType == VBTokenType.ISNOT_KEYWORD)
				return ConstantValue.BAD_VALUE;

			// For True Xor False both sides are Boolean, so the logical operator gives True. For 5
			// Xor 3 the bitwise operator gives 6.
			if (tokenType == VBTokenType.XOR_KEYWORD)
				return leftValue.IsBoolean() && rightValue.IsBoolean() ? 
					ConstantValue.operatorXor(leftValue, rightValue) : 
					ConstantValue.operatorBitwiseXor(leftValue, rightValue);

			if (tokenType == VBTokenType.OR_KEYWORD)
				return leftValue.IsBoolean() && rightValue.IsBoolean() ? 
					ConstantValue.operatorOr(leftValue, rightValue) : 
					ConstantValue.operatorBitwiseOr(leftValue, rightValue);

			if (tokenType == VBTokenType.ORELSE_KEYWORD)
				return ConstantValue.operatorOr(leftValue, rightValue);

			if (tokenType == VBTokenType.AND_KEYWORD)
				return leftValue.IsBoolean() && rightValue.IsBoolean() ? 
					ConstantValue.operatorAnd(leftValue, rightValue) :
					ConstantValue.operatorBitwiseAnd(leftValue, rightValue);

			if (tokenType == VBTokenType.ANDALSO_KEYWORD)
				return ConstantValue.operatorAnd(leftValue, rightValue);

			if (tokenType == VBTokenType.EQ)
				return ConstantValue.operatorEquals(leftValue, rightValue);

			if (tokenType == VBTokenType.NE)
				return ConstantValue.operatorNotEquals(leftValue, rightValue);

			if (tokenType == VBTokenType.LT)
				return ConstantValue.operatorLess(leftValue, rightValue);

			if (tokenType == VBTokenType.LE)
				return ConstantValue.operatorLessOrEquals(leftValue, rightValue);

			if (tokenType == VBTokenType.GT)
				return ConstantValue.operatorGreater(leftValue, rightValue);

			if (tokenType == VBTokenType.GE)
				return ConstantValue.operatorGreaterOrEquals(leftValue, rightValue);

			if (tokenType == VBTokenType.LIKE_KEYWORD)
				throw new NotImplementedException("LIKE computation is not yet implemented");

			if (tokenType == VBTokenType.LTLT)
				return ConstantValue.operatorLeftShift(leftValue, rightValue);

			if (tokenType == VBTokenType.GTGT)
				return ConstantValue.operatorRightShift(leftValue, rightValue);

			// The token named AND, unlike AND_KEYWORD, maps to string concatenation.
			if (tokenType == VBTokenType.AND)
				return ConstantValue.operatorConcatenateStrings(leftValue, rightValue);

			if (tokenType == VBTokenType.PLUS)
				return ConstantValue.operatorPlus(leftValue, rightValue);

			if (tokenType == VBTokenType.MINUS)
				return ConstantValue.operatorMinus(leftValue, rightValue);

			if (tokenType == VBTokenType.MOD_KEYWORD)
				return ConstantValue.operatorRemainder(leftValue, rightValue);

			if (tokenType == VBTokenType.BACKSLASH)
				return ConstantValue.operatorVisualBasicIntegerDivide(leftValue, rightValue);

			if (tokenType == VBTokenType.ASTERISK)
				return ConstantValue.operatorMultiply(leftValue, rightValue);

			if (tokenType == VBTokenType.DIV)
				return ConstantValue.operatorVisualBasicDivide(leftValue, rightValue);

			// The token named XOR, unlike XOR_KEYWORD, maps to exponentiation.
			if (tokenType == VBTokenType.XOR)
				return ConstantValue.operatorExponentiation(leftValue, rightValue);

            // An operator token that none of the branches above matches asserts, then returns
            // BAD_VALUE.
            Logger.Assert(false, "Never should be here!");
            return ConstantValue.BAD_VALUE;
		}
	}
}
