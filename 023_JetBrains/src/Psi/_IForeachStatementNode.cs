namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Token view of a foreach loop, with its keyword and the header parentheses.
  /// </summary>
  public interface _IForeachStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode ForeachKeyword { get; }
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
  }
}
