/*
 * Element view of an assignment, with getters and setters for its destination and source
 * expressions.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IAssignmentExpression : IExpression, _IExpression, IElement  {
    IExpression Dest { get; }
    IExpression Source { get; }
    IExpression SetDest(IExpression param);
    IExpression SetSource(IExpression param);
  }
}
