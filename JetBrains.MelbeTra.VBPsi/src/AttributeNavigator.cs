/*
 * Returns the attribute node directly above a reference name when the parent holds it under role
 * 30, and null otherwise.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class AttributeNavigator {
    AttributeNavigator() {
    }

    public static IAttribute GetByAttributeType(IReferenceName param) {
      if (param == null) {
        return null;
      }
      // The explicit cast throws InvalidCastException when the argument's runtime type is not
      // CompositeElement; it does not return null.
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AttributeStub) {
        if ((short) element.parent.GetChildRole(element) != 30) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IAttribute) element;
    }
  }
}
