/*
 * Finds the exponentiation expression for which a given expression is the left or right operand.
 * Each method makes one upward hop: it requires the parent to be an ExponentiationExpressionStub
 * that reports the expected role for that child, 23 for left and 25 for right, and returns null
 * otherwise.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IExponentiationExpression"/></summary>
  public sealed class ExponentiationExpressionNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ExponentiationExpressionNavigator()
    {
    }
    
    /// <summary>Goes to the Left of <see cref="IExponentiationExpression"/></summary>
    public static IExponentiationExpression GetByLeftExpr(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ExponentiationExpressionStub != null) {
            // A right operand reports 25 here, so passing it to this method returns null rather
            // than the parent.
            if ((short) node1.parent.GetChildRole(node1) != 23)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IExponentiationExpression)(node1));
    }
    
    /// <summary>Goes to the Right of <see cref="IExponentiationExpression"/></summary>
    public static IExponentiationExpression GetByRightExpr(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ExponentiationExpressionStub != null) {
            // This is the mirror of the left-operand check.
            if ((short) node1.parent.GetChildRole(node1) != 25)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IExponentiationExpression)(node1));
    }
  }
}
