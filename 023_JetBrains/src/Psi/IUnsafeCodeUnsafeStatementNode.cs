namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Syntax view of the unsafe statement; it only adds the keyword token to the statement node
  /// members.
  /// </summary>
  public interface IUnsafeCodeUnsafeStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode UnsafeKeyword { get; }
  }
}
