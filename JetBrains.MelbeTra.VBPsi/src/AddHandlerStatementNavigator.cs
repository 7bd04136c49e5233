/*
 * Finds the AddHandler statement that directly holds a given expression, moving up exactly one
 * level in the tree. GetByEventExpression accepts the child only when the parent reports role 102,
 * and GetByHandlerExpression only when it reports role 104. Each method returns null for a null
 * argument, for a parent of another type, or for a role mismatch.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class AddHandlerStatementNavigator {
    AddHandlerStatementNavigator() {
    }

    public static IAddHandlerStatement GetByEventExpression(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AddHandlerStatementStub) {
        // GetChildRole tells which slot of the parent holds this child. A matching parent type
        // alone is not enough, so a child in any other slot yields null.
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IAddHandlerStatement) element;
    }

    public static IAddHandlerStatement GetByHandlerExpression(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AddHandlerStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 104) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IAddHandlerStatement) element;
    }
  }
}
