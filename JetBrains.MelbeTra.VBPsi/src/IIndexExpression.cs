/*
 * Defines an abstract index expression that exposes only the primary expression being indexed,
 * with a setter; the arguments are not exposed at this level.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IIndexExpression : IPrimaryExpression
  {
    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpression Expression{get;}

    new JetBrains.MelbeTra.VB.Psi.IPrimaryExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IPrimaryExpression param);
  }
}
