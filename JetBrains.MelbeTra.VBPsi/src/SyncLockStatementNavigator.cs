/*
 * Returns the SyncLock statement directly holding an expression at role 102. A null argument, a
 * different parent type or a different role gives null.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class SyncLockStatementNavigator {
    SyncLockStatementNavigator() {
    }

    public static ISyncLockStatement GetByExpression(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.SyncLockStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (ISyncLockStatement) element;
    }
  }
}
