namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Whitespace token; IsNewLine separates line breaks from other whitespace.
  /// </summary>
  public interface IWhitespaceNode : ITokenNode, ITreeNode  {
    bool IsNewLine { get; }
  }
}
