/*
 * Defines a primary-expression node that holds a single Instance token and has no setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInstanceExpressionNode : IPrimaryExpressionNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode Instance{get;}

  }
}
