/*
 * Defines a primary-expression node that wraps a single literal token and has no setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILiteralExpressionNode : IPrimaryExpressionNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode Literal{get;}

  }
}
