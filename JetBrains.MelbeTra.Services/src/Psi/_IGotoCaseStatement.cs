/*
 * Element view of a goto case statement, giving its target value expression and a setter for it.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IGotoCaseStatement : IStatement, _IStatement, IElement  {
    IExpression ValueExpression { get; }
    IExpression SetValueExpression(IExpression param);
  }
}
