/*
 * Returns the IsNot node directly above an operand, checking the parent's type and the child's
 * role. GetByLeftExpr matches role 23 and GetByRightExpr matches role 25, and every other case
 * gives null.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class IsNotExpressionNavigator {
    IsNotExpressionNavigator() {
    }

    public static IIsNotExpression GetByLeftExpr(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.IsNotExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 23) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IIsNotExpression) element;
    }

    /// <summary>
    /// An operand reported under role 23 gives null here, while GetByLeftExpr finds the IsNot node
    /// for it.
    /// </summary>
    public static IIsNotExpression GetByRightExpr(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.IsNotExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 25) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IIsNotExpression) element;
    }
  }
}
