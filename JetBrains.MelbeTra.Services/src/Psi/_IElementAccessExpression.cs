/*
 * Element view of an indexing expression, with a getter and a setter for the indexed operand.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IElementAccessExpression : IArgumentsOwner, IExpression, _IExpression, IElement  {
    IExpression Operand { get; }
    IExpression SetOperand(IExpression param);
  }
}
