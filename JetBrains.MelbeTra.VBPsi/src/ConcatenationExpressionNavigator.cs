/*
 * Returns the concatenation node whose operand is the given expression, checking the parent's type
 * and the child's role. GetByLeftExpr matches role 23 and GetByRightExpr matches role 25.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class ConcatenationExpressionNavigator {
    ConcatenationExpressionNavigator() {
    }

    public static IConcatenationExpression GetByLeftExpr(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ConcatenationExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 23) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IConcatenationExpression) element;
    }

    /// <summary>
    /// For example, an operand reported under role 23 gives null here, but GetByLeftExpr returns
    /// the concatenation for it; in every other case both return null.
    /// </summary>
    public static IConcatenationExpression GetByRightExpr(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ConcatenationExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 25) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IConcatenationExpression) element;
    }
  }
}
