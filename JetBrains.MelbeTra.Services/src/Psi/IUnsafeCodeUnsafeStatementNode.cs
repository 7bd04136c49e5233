/*
 * Syntax-node view of an unsafe statement, adding just the unsafe keyword token to the
 * statement-node members.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUnsafeCodeUnsafeStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode UnsafeKeyword { get; }
  }
}
