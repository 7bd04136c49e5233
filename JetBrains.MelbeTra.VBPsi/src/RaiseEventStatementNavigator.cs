/*
 * Returns the RaiseEvent statement directly holding a primary expression at role 102, and null for
 * a null argument, another parent type or another role.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class RaiseEventStatementNavigator {
    RaiseEventStatementNavigator() {
    }

    public static IRaiseEventStatement GetByExpression(IPrimaryExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.RaiseEventStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IRaiseEventStatement) element;
    }
  }
}
