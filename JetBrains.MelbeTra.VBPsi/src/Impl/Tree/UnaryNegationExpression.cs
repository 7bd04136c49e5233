/*
 * Computes the compile-time constant of a unary plus or minus expression. It evaluates the
 * operand's constant first, then applies the operator chosen by the sign token's type.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class UnaryNegationExpression : UnaryNegationExpressionStub
	{
		public override ConstantValue CompileTimeConstantValueInternal(VBExpressionBase.CalculateExternalReference extCalculator)
		{
			VBExpressionBase expr = (VBExpressionBase) Expression;
			// A missing operand or sign token yields BAD_VALUE.
			if (expr == null)
				return ConstantValue.BAD_VALUE;
			ITokenNode opSign = OpSign;
			if (opSign == null)
				return ConstantValue.BAD_VALUE;
			ConstantValue compileTimeConstValue = expr.CompileTimeConstantValueInternal(extCalculator);
			TokenNodeType tokenNodeType = opSign.GetTokenType();
			if (tokenNodeType == VBTokenType.PLUS)
				return ConstantValue.operatorPlus(compileTimeConstValue);
			if (tokenNodeType == VBTokenType.MINUS)
				return ConstantValue.operatorMinus(compileTimeConstValue);
			// Any sign token other than PLUS or MINUS trips this assertion, and the method still
			// returns BAD_VALUE.
			Logger.Assert(false, "Never should be here!");
			return ConstantValue.BAD_VALUE;
		}
	}
}
