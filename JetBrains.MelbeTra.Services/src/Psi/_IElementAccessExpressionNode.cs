/*
 * Syntax-node view of an indexing expression, giving the bracket tokens and the argument list
 * between them, which can be replaced.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IElementAccessExpressionNode : IArgumentsOwnerNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode  {
    IArgumentListNode ArgumentList { get; }
    ITokenNode LBracket { get; }
    ITokenNode RBracket { get; }
    IArgumentListNode SetArgumentList(IArgumentListNode param);
  }
}
