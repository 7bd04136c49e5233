/*
 * Returns the Select statement whose child in role 103 is the given expression. It makes one
 * parent hop, guarded by a SelectStatementStub type test. Null input, another parent type or
 * another role yields null, and input that is not a CompositeElement fails the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="ISelectStatement"/></summary>
  public sealed class SelectStatementNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private SelectStatementNavigator()
    {
    }
    
    /// <summary>Goes to the Expression of <see cref="ISelectStatement"/></summary>
    public static ISelectStatement GetByExpression(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as SelectStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 103)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((ISelectStatement)(node1));
    }
  }
}
