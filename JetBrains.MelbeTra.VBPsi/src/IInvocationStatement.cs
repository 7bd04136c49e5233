/*
 * Defines an abstract invocation statement whose only exposed child is the invoked primary
 * expression, with a setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInvocationStatement : IStatement
  {
    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpression Expression{get;}

    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IPrimaryExpression param);
  }
}
