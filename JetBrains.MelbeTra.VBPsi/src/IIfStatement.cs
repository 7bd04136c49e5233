/*
 * Defines an abstract If statement that exposes only its condition expression and a setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IIfStatement : IStatement
  {
    new JetBrains.MelbeTra.VB.Psi.IExpression Expression{get;}

    new JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param);
  }
}
