/*
 * Syntax-node view of a foreach loop, giving the foreach keyword and parenthesis tokens.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IForeachStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode ForeachKeyword { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
  }
}
