/*
 * Climbs from a parameter to its external sub declaration in two checked steps. The parameter must
 * sit in a parameter list at role 102, and that list must sit in the declaration at role 33. A
 * failed check at either step returns null.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class ExternalSubDeclarationNavigator {
    ExternalSubDeclarationNavigator() {
    }

    public static IExternalSubDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
      if (param == null) {
        return null;
      }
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
      // At this point the element is the parameter list, not the original parameter.
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ExternalSubDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 33) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IExternalSubDeclaration) element;
    }
  }
}
