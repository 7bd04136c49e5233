/*
 * Defines the concrete syntax node for a For ... = ... To ... Step loop. It exposes each keyword
 * token and the = token, together with the loop variable, the three bound expressions and the
 * closing Next clause node.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IForStatementNode : ILoopStatementNode
  {
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode EndExpressionNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode EqSign{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ForKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode LoopVariableNode{get;}
    new JetBrains.MelbeTra.VB.Psi.INextClauseNode NextClause{get;}
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode StartExpressionNode{get;}
    /// <summary>
    /// StepExpressionNode and StepKeyword are separate members, so the Step token and its
    /// expression are reached independently of each other.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode StepExpressionNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode StepKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ToKeyword{get;}

    /// <summary>
    /// Setters exist only for the three expressions and the Next clause. The tokens and
    /// LoopVariableNode are read-only through this interface.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetEndExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
    new JetBrains.MelbeTra.VB.Psi.INextClauseNode SetNextClause(JetBrains.MelbeTra.VB.Psi.INextClauseNode param);
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetStartExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetStepExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
  }
}
