/*
 * Equality expression node that adds nothing to its stub base.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class EqualityExpression : EqualityExpressionStub
  {
  }
}
