namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Shared token shape of both using directive forms: the leading keyword and the closing
  /// semicolon.
  /// </summary>
  public interface IUsingDirectiveNode : ITreeNode  {
    ITokenNode Semicolon { get; }
    ITokenNode UsingKeyword { get; }
  }
}
