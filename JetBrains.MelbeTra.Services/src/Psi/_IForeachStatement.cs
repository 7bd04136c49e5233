/*
 * Element view of a foreach loop, with getters and setters for its body, its collection expression
 * and its iteration variable declaration.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IForeachStatement : IStatement, _IStatement, IElement  {
    IStatement Body { get; }
    IExpression Collection { get; }
    IForeachVariableDeclaration IteratorDeclaration { get; }
    IStatement SetBody(IStatement param);
    IExpression SetCollection(IExpression param);
    IForeachVariableDeclaration SetIteratorDeclaration(IForeachVariableDeclaration param);
  }
}
