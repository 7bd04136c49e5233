/*
 * Climbs two levels from a parameter or type parameter declaration to the Sub declaration that
 * owns it: first into the enclosing list node, then into the Sub itself. Each level checks the
 * parent's stub type and the child's role, and the first failed check returns null.
 * MethodDeclarationNavigator uses GetByParameterDeclaration as its first attempt.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="ISubDeclaration"/></summary>
  public sealed class SubDeclarationNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private SubDeclarationNavigator()
    {
    }
    
    /// <summary>Goes to the ParameterDeclaration of <see cref="ISubDeclaration"/></summary>
    public static ISubDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as ParameterListStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        // Second hop for parameters: the ParameterListStub must sit in role 33 of a
        // SubDeclarationStub. The constructor navigator applies the same 102-then-33 pair with a
        // different owning stub.
        if (node1.parent as SubDeclarationStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 33)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((ISubDeclaration)(node1));
    }
    
    /// <summary>Goes to the TypeParameterDeclaration of <see cref="ISubDeclaration"/></summary>
    public static ISubDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as TypeParameterListStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 103)
                return null;
            node1 = node1.parent;
        } else
            return null;

        // Type parameter lists use a different role pair, 103 at the first hop and then 27 here.
        if (node1.parent as SubDeclarationStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 27)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((ISubDeclaration)(node1));
    }
  }
}
