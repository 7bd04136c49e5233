/*
 * Returns the namespace declaration that directly holds the given member declaration in role 105.
 * It returns null when the input is null, when the parent is not a NamespaceDeclarationStub, or
 * when the member occupies any other role there. Only the immediate parent is examined, so the
 * method never climbs past one level.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="INamespaceDeclaration"/></summary>
  public sealed class NamespaceDeclarationNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private NamespaceDeclarationNavigator()
    {
    }
    
    /// <summary>Goes to the NamespacesAndType of <see cref="INamespaceDeclaration"/></summary>
    public static INamespaceDeclaration GetByNamespacesAndType(INamespaceMemberDeclaration param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as NamespaceDeclarationStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 105)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((INamespaceDeclaration)(node1));
    }
  }
}
