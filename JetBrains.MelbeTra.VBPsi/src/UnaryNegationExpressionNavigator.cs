/*
 * Returns the unary negation node whose operand is the given expression. It requires that parent
 * type and role 23, and returns null otherwise.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class UnaryNegationExpressionNavigator {
    UnaryNegationExpressionNavigator() {
    }

    public static IUnaryNegationExpression GetByExpression(IExpression param) {
      if (param == null) {
        return null;
      }
      // The explicit cast throws InvalidCastException when the argument's runtime type is not
      // CompositeElement; only a null argument is turned into a null result.
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.UnaryNegationExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 23) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IUnaryNegationExpression) element;
    }
  }
}
