namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Covers both the goto case and goto default forms, so CaseKeyword and DefaultKeyword are
  /// alternative tokens.
  /// </summary>
  public interface _IGotoCaseStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode CaseKeyword { get; }
    ITokenNode DefaultKeyword { get; }
    ITokenNode GotoKeyword { get; }
    ITokenNode Semicolon { get; }
  }
}
