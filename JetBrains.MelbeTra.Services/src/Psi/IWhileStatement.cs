/*
 * Element view of a while loop, with a getter and a setter for both its condition and its body
 * statement.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IWhileStatement : IStatement, _IStatement, IElement  {
    IStatement Body { get; }
    IExpression Condition { get; }
    IStatement SetBody(IStatement param);
    IExpression SetCondition(IExpression param);
  }
}
