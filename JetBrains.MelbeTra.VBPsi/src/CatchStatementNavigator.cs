/*
 * Finds the catch statement directly containing a node, going one level up. GetByCatchVariable
 * requires the parent to report role 102 for the child, and GetByExpression requires role 104. A
 * null argument, a parent that is not a catch statement, or any other role gives null.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class CatchStatementNavigator {
    CatchStatementNavigator() {
    }

    public static ICatchStatement GetByCatchVariable(ICatchVariableDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.CatchStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (ICatchStatement) element;
    }

    /// <summary>
    /// For example, an expression whose parent is a catch statement but which sits at role 102
    /// makes this method return null.
    /// </summary>
    public static ICatchStatement GetByExpression(IExpression param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.CatchStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 104) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (ICatchStatement) element;
    }
  }
}
