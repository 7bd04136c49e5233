using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.Util;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class ReferenceExpressionNavigator {
    ReferenceExpressionNavigator() {
    }

    /// <summary>
    /// Finds the reference expression qualified by the given primary expression.
    /// </summary>
    public static IReferenceExpression GetByBaseExpression(IPrimaryExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ReferenceExpressionStub) {
        // Role 21 is the qualifier slot; the node in any other role of the reference expression
        // yields null.
        if (element.parent.GetChildRole(element) != 21) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IReferenceExpression) element;
    }
  }
}
