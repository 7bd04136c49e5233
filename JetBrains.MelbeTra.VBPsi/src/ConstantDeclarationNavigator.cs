/*
 * Navigator classes here have private constructors and only static members.
 * IndexExpressionNavigator maps a primary expression to the IndexExpressionStub that directly
 * holds it in role 101, and returns null for a null argument or any other parent or role.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class ConstantDeclarationNavigator
  {
    private ConstantDeclarationNavigator() {
    }
  }
  public sealed class ContinueStatementNavigator
  {
    private ContinueStatementNavigator() {
    }
  }
  public sealed class IndexExpressionNavigator
  {
    private IndexExpressionNavigator() {
    }

    public static IIndexExpression GetByExpression(IPrimaryExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is IndexExpressionStub) {
        if ((short) node.parent.GetChildRole(node) != 101) return null;
        node = node.parent;
      } else return null;
      return (IIndexExpression) node;
    }
  }
}
