/*
 * Syntax-node view of goto case and goto default, offering both keyword tokens along with the goto
 * keyword and the semicolon.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IGotoCaseStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode CaseKeyword { get; }
    ITokenNode DefaultKeyword { get; }
    ITokenNode GotoKeyword { get; }
    ITokenNode Semicolon { get; }
  }
}
