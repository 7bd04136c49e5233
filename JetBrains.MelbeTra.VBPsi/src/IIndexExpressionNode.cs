/*
 * Defines an index expression node: a target primary-expression node followed by an argument list
 * node, each with a setter that returns the same type.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IIndexExpressionNode : IPrimaryExpressionNode
  {
    new JetBrains.MelbeTra.VB.Psi.IArgumentListNode ArgumentList{get;}
    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode ExpressionNode{get;}

    new JetBrains.MelbeTra.VB.Psi.IArgumentListNode SetArgumentList(JetBrains.MelbeTra.VB.Psi.IArgumentListNode param);
    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode param);
  }
}
