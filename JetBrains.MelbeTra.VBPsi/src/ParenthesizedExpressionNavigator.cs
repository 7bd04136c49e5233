/*
 * Returns the parenthesized expression that wraps the given expression. It checks that the
 * immediate parent is a ParenthesizedExpressionStub holding the expression in role 102. Each call
 * climbs a single level, so reaching an outer enclosing node takes repeated calls on the returned
 * node, and each call applies the same checks.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IParenthesizedExpression"/></summary>
  public sealed class ParenthesizedExpressionNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ParenthesizedExpressionNavigator()
    {
    }
    
    /// <summary>Goes to the Expression of <see cref="IParenthesizedExpression"/></summary>
    public static IParenthesizedExpression GetByExpression(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ParenthesizedExpressionStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IParenthesizedExpression)(node1));
    }
  }
}
