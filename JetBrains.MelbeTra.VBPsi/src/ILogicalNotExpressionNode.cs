/*
 * Defines the syntax node for a Not expression, made of the operator keyword token and the operand
 * expression node; only the operand can be set.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILogicalNotExpressionNode : IExpressionNode
  {
    new JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode Keyword{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param);
  }
}
