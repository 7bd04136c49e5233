/*
 * Syntax node for a catch clause, giving its catch keyword token.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _ICatchClauseNode : ITreeNode  {
    ITokenNode CatchKeyword { get; }
  }
}
