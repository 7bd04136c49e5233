/*
 * Syntax-node view of an assignment, adding the operator token between destination and source.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IAssignmentExpressionNode : IExpressionNode, _IExpressionNode, ITreeNode  {
    ITokenNode Operator { get; }
  }
}
