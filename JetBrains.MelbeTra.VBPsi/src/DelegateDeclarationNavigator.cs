/*
 * Climbs two levels from a parameter or type parameter to the delegate declaration that owns it.
 * The first step reaches the enclosing list node, and the second reaches the delegate. Each step
 * checks both the parent's type and the child's role, and the method returns null as soon as
 * either step fails.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class DelegateDeclarationNavigator {
    DelegateDeclarationNavigator() {
    }

    public static IDelegateDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
      if (param == null) {
        return null;
      }
      // Step one: the parameter must sit in a parameter list at role 102.
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ParameterListStub) {
        if ((short) element.parent.GetChildRole(element) != 102) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      // Step two: the list itself must sit in the delegate declaration at role 33. A parameter
      // list placed elsewhere in a delegate gives null.
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.DelegateDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 33) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IDelegateDeclaration) element;
    }

    public static IDelegateDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param) {
      if (param == null) {
        return null;
      }
      // Same two-step climb as above, with roles 103 for the type parameter in its list and 27 for
      // the list in the delegate.
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.TypeParameterListStub) {
        if ((short) element.parent.GetChildRole(element) != 103) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.DelegateDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 27) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IDelegateDeclaration) element;
    }
  }
}
