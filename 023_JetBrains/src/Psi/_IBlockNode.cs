namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Token view of a block, holding the opening and closing braces.
  /// </summary>
  public interface _IBlockNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode LBrace { get; }
    ITokenNode RBrace { get; }
  }
}
