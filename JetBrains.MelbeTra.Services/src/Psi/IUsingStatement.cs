/*
 * Element view of a using statement, whose resource is given either as an expression or as local
 * variable declarations, guarding a body statement; body and expression each have a setter.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingStatement : IStatement, _IStatement, IElement  {
    IStatement Body { get; }
    IExpression Expression { get; }
    ILocalVariableDeclaration[] VariableDeclarations { get; }
    IStatement SetBody(IStatement param);
    IExpression SetExpression(IExpression param);
    /// <summary>
    /// Declarations are inserted next to an anchor declaration from the same array, before or after
    /// it, and removed by passing the declaration itself.
    /// </summary>
    ILocalVariableDeclaration AddVariableDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
    ILocalVariableDeclaration AddVariableDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
    void RemoveVariableDeclaration(ILocalVariableDeclaration param);
  }
}
