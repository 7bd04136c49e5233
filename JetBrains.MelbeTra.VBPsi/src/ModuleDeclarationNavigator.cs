/*
 * Finds the module declaration that directly contains a member declaration. Every method follows
 * one pattern: null input gives null, the input is cast to CompositeElement, its parent must be a
 * ModuleDeclarationStub, and the role that parent gives the child must equal the method's
 * constant. Only then is the parent returned. The role alone separates the member kinds, so a
 * declaration passed to the wrong method yields null even when it sits in a module.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class ModuleDeclarationNavigator
  {
    /// <summary>
    /// These role codes are compared with ModuleDeclarationStub.GetChildRole for the member, and
    /// each method uses exactly one of them.
    /// </summary>
    private const short TYPE_ROLE = 107;
    private const short EVENT_ROLE = 112;
    private const short SUB_ROLE = 113;
    private const short CONSTRUCTOR_ROLE = 114;
    private const short FUNCTION_ROLE = 115;
    private const short PROPERTY_ROLE = 118;
    private const short OPERATOR_ROLE = 119;

    private ModuleDeclarationNavigator()
    {
    }

    /// <summary>
    /// A constructor sitting directly under the module in CONSTRUCTOR_ROLE returns the module. One
    /// nested deeper returns null, since only the immediate parent is checked.
    /// </summary>
    public static IModuleDeclaration GetByConstructorDeclaration(IConstructorDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != CONSTRUCTOR_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    public static IModuleDeclaration GetByEventDeclaration(IEventDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != EVENT_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    /// <summary>
    /// Shares its parameter type with GetBySubDeclaration, and only FUNCTION_ROLE versus SUB_ROLE
    /// separates them. A method declaration in the module therefore succeeds with at most one of
    /// the two.
    /// </summary>
    public static IModuleDeclaration GetByFunctionDeclaration(IMethodDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != FUNCTION_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    public static IModuleDeclaration GetByOperatorDeclaration(IOperatorDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != OPERATOR_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    public static IModuleDeclaration GetByPropertyDeclaration(IPropertyDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != PROPERTY_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    /// <summary>
    /// Counterpart of GetByFunctionDeclaration that matches SUB_ROLE instead.
    /// </summary>
    public static IModuleDeclaration GetBySubDeclaration(IMethodDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != SUB_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }

    /// <summary>
    /// Takes any namespace member declaration but accepts it only when the module files it under
    /// TYPE_ROLE.
    /// </summary>
    public static IModuleDeclaration GetByTypeDeclaration(INamespaceMemberDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ModuleDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != TYPE_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IModuleDeclaration) element;
    }
  }
}
