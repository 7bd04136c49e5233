/*
 * Maps a reference name to the user type usage that holds it in role 101. The lookup is a single
 * parent hop guarded by a UserTypeUsageStub type test. Null input, another parent type or another
 * role returns null, and input that is not a CompositeElement throws at the cast.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IUserTypeUsage"/></summary>
  public sealed class UserTypeUsageNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private UserTypeUsageNavigator()
    {
    }
    
    /// <summary>Goes to the TypeName of <see cref="IUserTypeUsage"/></summary>
    public static IUserTypeUsage GetByTypeName(IReferenceName param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as UserTypeUsageStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 101)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IUserTypeUsage)(node1));
    }
  }
}
