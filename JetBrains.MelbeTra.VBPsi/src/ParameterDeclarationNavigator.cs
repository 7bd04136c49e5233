/*
 * Maps a default-value expression back to its parameter declaration. The expression's parent must
 * be a ParameterDeclarationStub and must report role 34 for it. Null input, children in any other
 * role, and expressions whose parent is another node type all return null.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IParameterDeclaration"/></summary>
  public sealed class ParameterDeclarationNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ParameterDeclarationNavigator()
    {
    }
    
    /// <summary>Goes to the DefaultInitializer of <see cref="IParameterDeclaration"/></summary>
    public static IParameterDeclaration GetByDefaultInitializer(IExpression param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ParameterDeclarationStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 34)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IParameterDeclaration)(node1));
    }
  }
}
