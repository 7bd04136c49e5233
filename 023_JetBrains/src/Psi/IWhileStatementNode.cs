namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Token-level view of the while loop: the keyword and the parentheses around the condition.
  /// </summary>
  public interface IWhileStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    ITokenNode WhileKeyword { get; }
  }
}
