namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Operator is the assignment token, which can be a plain or a compound assignment.
  /// </summary>
  public interface _IAssignmentExpressionNode : IExpressionNode, _IExpressionNode, ITreeNode  {
    ITokenNode Operator { get; }
  }
}
