/*
 * Walks up the syntax tree from a parameter declaration to the constructor declaration that owns
 * it, going through the enclosing parameter list node. Each of the two hops checks both the
 * parent's stub type and the role the parent reports for the child. Any mismatch returns null.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IConstructorDeclaration"/></summary>
  public sealed class ConstructorDeclarationNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private ConstructorDeclarationNavigator()
    {
    }
    
    /// <summary>Goes to the ParameterDeclaration of <see cref="IConstructorDeclaration"/></summary>
    public static IConstructorDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        // A detached parameter has a null parent, which also fails this as-test, so the method
        // returns null.
        if (node1.parent as ParameterListStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        // Second hop: the ParameterListStub must sit in role 33 of a ConstructorDeclarationStub.
        // Any other role or parent type gives null.
        if (node1.parent as ConstructorDeclarationStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 33)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IConstructorDeclaration)(node1));
    }
  }
}
