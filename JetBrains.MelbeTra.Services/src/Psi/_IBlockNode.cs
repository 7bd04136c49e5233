/*
 * Syntax-node view of a block, adding its opening and closing brace tokens.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IBlockNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode LBrace { get; }
    ITokenNode RBrace { get; }
  }
}
