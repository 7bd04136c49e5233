/*
 * Returns the While statement whose child in role 102 is the given expression. It uses one parent
 * hop guarded by a WhileStatementStub type test. Null input, another parent type or another role
 * returns null, and input that is not a CompositeElement fails the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IWhileStatement"/></summary>
  public sealed class WhileStatementNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private WhileStatementNavigator()
    {
    }
    
    /// <summary>Goes to the Expression of <see cref="IWhileStatement"/></summary>
    public static IWhileStatement GetByExpression(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as WhileStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IWhileStatement)(node1));
    }
  }
}
