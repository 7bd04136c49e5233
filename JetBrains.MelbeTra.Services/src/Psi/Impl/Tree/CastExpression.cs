/*
 * Types a cast expression by its target type, or Unknown when that is missing. The cast is a
 * compile-time constant when a constant operand converts explicitly to a legal constant type.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class CastExpression : CastExpressionStub, ICastExpression {
    //---------- IExpression implementation
    public override IType Type() {
      ITypeUsageNode typeNode = TargetType;
      if (typeNode == null)
        return GetManager().Predefined.Type.Unknown;
      else
        return TypeFactory.CreateType(typeNode);
    }

    public override bool IsCompileTimeConstant() {
      // All four conditions must hold. For (long)5, the int constant 5 is explicitly convertible
      // to long, and ToTypeExplicit converts its value.
      return Op != null && Op.IsCompileTimeConstant() && Type().IsLegalConstantType() && Op.Type().IsExplicitlyConvertibleTo(Type());
    }

    protected override ConstantValue CompileTimeConstantValueInternal() {
      if (IsCompileTimeConstant())
        return Op.CompileTimeConstantValue().ToTypeExplicit(Type());
      else
        return base.CompileTimeConstantValueInternal();
    }
  }
}
