/*
 * Returns the Throw statement whose child in role 102 is the given expression. It checks that the
 * expression's direct parent is a ThrowStatementStub and then steps up one level. Null input, any
 * other parent type or any other role returns null, and input that is not a CompositeElement fails
 * the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IThrowStatement"/></summary>
  public sealed class ThrowStatementNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ThrowStatementNavigator()
    {
    }
    
    /// <summary>Goes to the NextExpression of <see cref="IThrowStatement"/></summary>
    public static IThrowStatement GetByNextExpression(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ThrowStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IThrowStatement)(node1));
    }
  }
}
