/*
 * Defines the concrete syntax node for a For Each loop. It holds the For, Each and In keyword
 * tokens, the loop variable, the iterated expression and the closing Next clause node.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IForEachStatementNode : ILoopStatementNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode EachKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ForKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode InKeyword{get;}
    /// <summary>
    /// LoopVariableNode has no setter, unlike ExpressionNode and NextClause, so the variable can
    /// only be read through this interface.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IVBTreeNode LoopVariableNode{get;}
    new JetBrains.MelbeTra.VB.Psi.INextClauseNode NextClause{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
    new JetBrains.MelbeTra.VB.Psi.INextClauseNode SetNextClause(JetBrains.MelbeTra.VB.Psi.INextClauseNode param);
  }
}
