/*
 * Maps a reference name to the user-declared type usage that holds it in role 101. The name's
 * immediate parent must be a UserDeclaredTypeUsageStub. Null input, any other parent type or any
 * other role returns null, and input that is not a CompositeElement throws at the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IUserDeclaredTypeUsage"/></summary>
  public sealed class UserDeclaredTypeUsageNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private UserDeclaredTypeUsageNavigator()
    {
    }
    
    /// <summary>Goes to the TypeName of <see cref="IUserDeclaredTypeUsage"/></summary>
    public static IUserDeclaredTypeUsage GetByTypeName(IReferenceName param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as UserDeclaredTypeUsageStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 101)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IUserDeclaredTypeUsage)(node1));
    }
  }
}
