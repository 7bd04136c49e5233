/*
 * Returns the invocation statement directly holding a primary expression at role 102. A null
 * argument, a different parent type or another role gives null.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class InvocationStatementNavigator {
    InvocationStatementNavigator() {
    }

    public static IInvocationStatement GetByExpression(IPrimaryExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InvocationStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IInvocationStatement) element;
    }
  }
}
