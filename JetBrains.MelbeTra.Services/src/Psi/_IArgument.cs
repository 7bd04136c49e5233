/*
 * Element view of an argument, with a getter and a setter for its value expression.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IArgument : IElement  {
    IExpression Value { get; }
    IExpression SetValue(IExpression param);
  }
}
