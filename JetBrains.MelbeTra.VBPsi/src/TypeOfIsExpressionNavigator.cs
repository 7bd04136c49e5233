/*
 * Returns the TypeOf...Is expression that directly holds a given expression in its EXPRESSION_ROLE
 * slot. It returns null if the input is null, if its parent is another kind of node, or if the
 * input holds a different role there.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class TypeOfIsExpressionNavigator
  {
    private const short EXPRESSION_ROLE = 102;

    private TypeOfIsExpressionNavigator()
    {
    }

    public static ITypeOfIsExpression GetByExpression(IExpression param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is TypeOfIsExpressionStub)
      {
        if ((short) element.parent.GetChildRole(element) != EXPRESSION_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (ITypeOfIsExpression) element;
    }
  }
}
