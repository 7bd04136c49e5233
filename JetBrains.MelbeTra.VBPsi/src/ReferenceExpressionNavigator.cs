/*
 * Returns the reference expression whose base is the given primary expression, requiring that
 * parent type and role 21, and null otherwise.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class ReferenceExpressionNavigator {
    ReferenceExpressionNavigator() {
    }

    public static IReferenceExpression GetByBaseExpression(IPrimaryExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ReferenceExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 21) {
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
