namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Syntax view of element access, with the square brackets around the argument list.
  /// </summary>
  public interface _IElementAccessExpressionNode : IArgumentsOwnerNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode  {
    IArgumentListNode ArgumentList { get; }
    ITokenNode LBracket { get; }
    ITokenNode RBracket { get; }
    /// <summary>
    /// Returns the argument list node actually inserted.
    /// </summary>
    IArgumentListNode SetArgumentList(IArgumentListNode param);
  }
}
