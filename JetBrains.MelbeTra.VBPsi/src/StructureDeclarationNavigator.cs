/*
 * Maps a member node to the structure declaration that directly contains it. The direct lookups
 * share one pattern: a null check, a test of the parent's type, and then a comparison of the
 * child's role with a fixed number. The roles are 117 for constructor, 115 for event, 118 for
 * function, 122 for operator, 121 for property, 116 for sub and 110 for type.
 * GetByTypeParameterDeclaration instead climbs two levels through a type parameter list. Any
 * failed check returns null rather than throwing.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class StructureDeclarationNavigator {
    StructureDeclarationNavigator() {
    }

    public static IStructureDeclaration GetByConstructorDeclaration(IConstructorDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 117) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    public static IStructureDeclaration GetByEventDeclaration(IEventDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 115) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    /// <summary>
    /// Shares its parameter type with GetBySubDeclaration, so the role alone decides which method
    /// matches. A method node at role 118 is found here, and the same node gives null from
    /// GetBySubDeclaration.
    /// </summary>
    public static IStructureDeclaration GetByFunctionDeclaration(IMethodDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 118) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    public static IStructureDeclaration GetByOperatorDeclaration(IOperatorDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 122) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    public static IStructureDeclaration GetByPropertyDeclaration(IPropertyDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 121) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    /// <summary>
    /// Role 116 is required here. A method declaration stored under role 118 in the same structure
    /// makes this method return null.
    /// </summary>
    public static IStructureDeclaration GetBySubDeclaration(IMethodDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 116) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    /// <summary>
    /// Only a direct child at role 110 matches. A type nested one level deeper has a different
    /// parent and gives null.
    /// </summary>
    public static IStructureDeclaration GetByTypeDeclaration(INamespaceMemberDeclaration param) {
      if (param == null) {
        return null;
      }
      CompositeElement element = (CompositeElement) param;
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 110) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }

    /// <summary>
    /// The type parameter must sit in a type parameter list at role 103. Then the list must sit in
    /// the structure at role 27, and both checks must pass.
    /// </summary>
    public static IStructureDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param) {
      if (param == null) {
        return null;
      }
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
      // Here the element is the list. A list that the structure holds under another role gives
      // null.
      if (element.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.StructureDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 27) {
          return null;
        }
        element = element.parent;
      }
      else {
        return null;
      }
      return (IStructureDeclaration) element;
    }
  }
}
