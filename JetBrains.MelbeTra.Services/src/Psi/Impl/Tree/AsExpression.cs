/*
 * Gives an as-expression the type named by its type operand, or the predefined Unknown type when
 * the operand is missing.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class AsExpression : AsExpressionStub {
    public override IType Type() {
      if (TypeOperand != null)
        return TypeFactory.CreateType(TypeOperand);
      else
        return GetManager().Predefined.Type.Unknown;
    }
  }
}
