/*
 * Folds a VB Not expression at compile time by applying ConstantValue.operatorExclamation to its
 * operand's own compile-time constant value.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal class LogicalNotExpression : LogicalNotExpressionStub {
    public override JetBrains.MelbeTra.Psi.ConstantValue CompileTimeConstantValueInternal
                (VBExpressionBase.CalculateExternalReference extCalculator) {
      JetBrains.MelbeTra.VB.Psi.IExpression expr = Expression;
      // With no operand node there is nothing to fold, so BAD_VALUE is returned instead of
      // recursing into a null child.
      if (expr == null) return JetBrains.MelbeTra.Psi.ConstantValue.BAD_VALUE;
      return JetBrains.MelbeTra.Psi.ConstantValue.operatorExclamation(((VBExpressionBase)expr).CompileTimeConstantValueInternal(extCalculator));
    }
  }
}
