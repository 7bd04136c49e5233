/*
 * Defines an abstract logical Not expression that exposes its single operand expression and a
 * setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILogicalNotExpression : IExpression
  {
    new JetBrains.MelbeTra.VB.Psi.IExpression Expression{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
  }
}
