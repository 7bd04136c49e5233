/*
 * Gives a parenthesized expression the compile-time constant value of the expression it wraps.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ParenthesizedExpression : ParenthesizedExpressionStub
  {
    public override ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
    {
      var expr = Expression as VBExpressionBase;
      if (expr != null)
         return expr.CompileTimeConstantValueInternal(extCalculator);
      // Reached when the inner expression is absent or is not a VBExpressionBase.
      return ConstantValue.BAD_VALUE;
    }
  }
}
