/*
 * Defines the syntax node for a statement that invokes a primary expression. It holds a Call
 * keyword token, and only the expression has a setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInvocationStatementNode : IStatementNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode CallKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode ExpressionNode{get;}

    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode param);
  }
}
