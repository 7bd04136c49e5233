namespace Psi.Impl.Tree
{
  internal class EqualityExpression : EqualityExpressionStub
  {
  }
}
