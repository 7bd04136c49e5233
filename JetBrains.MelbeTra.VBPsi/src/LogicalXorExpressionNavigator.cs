/*
 * Maps an operand back to the Xor expression that contains it, one level up. Each method returns
 * the parent only when it is a LogicalXorExpressionStub that gives the child the requested role,
 * and returns null otherwise.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class LogicalXorExpressionNavigator
  {
    private const short LEFT_EXPR_ROLE = 23;
    private const short RIGHT_EXPR_ROLE = 25;

    private LogicalXorExpressionNavigator()
    {
    }

    /// <summary>
    /// An operand in the right-hand role gives null here and the expression from GetByRightExpr.
    /// Since the roles differ, the two methods never both succeed for the same operand.
    /// </summary>
    public static ILogicalXorExpression GetByLeftExpr(IExpression param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is LogicalXorExpressionStub)
      {
        if ((short) element.parent.GetChildRole(element) != LEFT_EXPR_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (ILogicalXorExpression) element;
    }

    public static ILogicalXorExpression GetByRightExpr(IExpression param)
    {
      if (param == null) return null;
      var element = (CompositeElement) param;
      if (element.parent is LogicalXorExpressionStub)
      {
        if ((short) element.parent.GetChildRole(element) != RIGHT_EXPR_ROLE)
          return null;
        element = element.parent;
      }
      else return null;
      return (ILogicalXorExpression) element;
    }
  }
}
