/*
 * Returns the dictionary access node whose base is the given primary expression, going up one
 * level. It returns null unless the parent has that node type and holds the child at role 101.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class DictionaryAccessExpressionNavigator {
    DictionaryAccessExpressionNavigator() {
    }

    public static IDictionaryAccessExpression GetByBaseExpression(IPrimaryExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.DictionaryAccessExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 101) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IDictionaryAccessExpression) element;
    }
  }
}
