/*
 * Finds the external function declaration that owns a parameter declaration by climbing two levels
 * of the tree, from the parameter to the parameter list and then from the list to the declaration.
 * Each step checks both the parent's stub type and the role that parent gives the child, so any
 * other placement returns null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class ExternalFunctionDeclarationNavigator
  {
    /// <summary>
    /// These role codes are compared with what each parent's GetChildRole reports for the child one
    /// level below.
    /// </summary>
    private const short PARAMETER_DECLARATION_ROLE = 102;
    private const short PARAMETER_LIST_ROLE = 33;

    private ExternalFunctionDeclarationNavigator()
    {
    }

    public static IExternalFunctionDeclaration GetByParameterDeclaration(IParameterDeclaration param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is ParameterListStub)
      {
        if ((short) element.parent.GetChildRole(element) != PARAMETER_DECLARATION_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      if (element.parent is ExternalFunctionDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != PARAMETER_LIST_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IExternalFunctionDeclaration) element;
    }
  }
}
