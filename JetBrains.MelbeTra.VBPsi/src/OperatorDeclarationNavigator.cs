/*
 * Returns the operator declaration whose parameter list holds a given parameter declaration. The
 * walk climbs two parents, first requiring a ParameterListStub with PARAMETER_DECLARATION_ROLE,
 * then an OperatorDeclarationStub with PARAMETER_LIST_ROLE. Failing either check returns null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class OperatorDeclarationNavigator
  {
    private const short PARAMETER_DECLARATION_ROLE = 102;
    private const short PARAMETER_LIST_ROLE = 33;

    private OperatorDeclarationNavigator()
    {
    }

    public static IOperatorDeclaration GetByParameterDeclaration(IParameterDeclaration param)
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
      // A parameter list that sits under some other kind of declaration passes the first step but
      // stops here.
      if (element.parent is OperatorDeclarationStub)
      {
        if ((short) element.parent.GetChildRole(element) != PARAMETER_LIST_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (IOperatorDeclaration) element;
    }
  }
}
