/*
 * Returns the Error statement whose child in role 102 is the given expression. It checks that the
 * expression's parent node is an ErrorStatementStub and then steps up one level. Null input, any
 * other parent type or any other role returns null, and a non-CompositeElement input fails the
 * cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IErrorStatement"/></summary>
  public sealed class ErrorStatementNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ErrorStatementNavigator()
    {
    }
    
    /// <summary>Goes to the NextExpression of <see cref="IErrorStatement"/></summary>
    public static IErrorStatement GetByNextExpression(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ErrorStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IErrorStatement)(node1));
    }
  }
}
