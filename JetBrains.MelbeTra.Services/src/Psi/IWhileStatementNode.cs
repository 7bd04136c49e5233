/*
 * Syntax-node view of a while loop, giving the while keyword and the parentheses around the
 * condition.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IWhileStatementNode : IStatementNode, _IStatementNode, ITreeNode  {
    ITokenNode LPar { get; }
    ITokenNode RPar { get; }
    ITokenNode WhileKeyword { get; }
  }
}
