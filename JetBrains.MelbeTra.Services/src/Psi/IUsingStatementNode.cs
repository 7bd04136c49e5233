/*
 * Syntax-node view of a using statement, giving the using keyword, the parentheses around the
 * resource and the declaration node, which SetDeclaration replaces whole.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    IMultipleLocalVariableDeclarationNode Declaration { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    ITokenNode UsingKeyword { get; }
    IMultipleLocalVariableDeclarationNode SetDeclaration(IMultipleLocalVariableDeclarationNode param);
  }
}
