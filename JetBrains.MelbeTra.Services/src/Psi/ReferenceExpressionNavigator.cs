/*
 * Treats the expression's direct tree parent as the reference expression it qualifies. The result
 * is null when there is no parent or the parent is some other kind of node.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.Psi
{
  public sealed class ReferenceExpressionNavigator : _ReferenceExpressionNavigator
  {
    public static IReferenceExpression GetByQualifierExpression(IExpression expr)
    {
      ITreeNode parent = expr.ToTreeNode().Parent;
      if (parent != null)
        return parent.ToElement() as IReferenceExpression;
      return null;
    }
  }
}
