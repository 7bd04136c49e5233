/*
 * Given an operand, returns the Like expression that directly contains it, or null. Both methods
 * test the parent's node type first and then its role for this child: 23 on the left side and 25
 * on the right. Null, detached or differently placed input yields null rather than an exception,
 * but input that is not a CompositeElement fails the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="ILikeExpression"/></summary>
  public sealed class LikeExpressionNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private LikeExpressionNavigator()
    {
    }
    
    /// <summary>Goes to the Left of <see cref="ILikeExpression"/></summary>
    public static ILikeExpression GetByLeftExpr(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as LikeExpressionStub != null) {
            // This role check stops a right operand from being reported as a left one.
            if ((short) node1.parent.GetChildRole(node1) != 23)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((ILikeExpression)(node1));
    }
    
    /// <summary>Goes to the Right of <see cref="ILikeExpression"/></summary>
    public static ILikeExpression GetByRightExpr(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as LikeExpressionStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 25)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((ILikeExpression)(node1));
    }
  }
}
