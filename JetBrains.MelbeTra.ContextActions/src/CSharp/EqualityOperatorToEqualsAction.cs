/*
 * Rewrites a C# `a == b` or `a != b` comparison into a call to the static Equals method, with a
 * leading `!` for `!=`. The action is offered only while the caret is on the operator sign. When
 * run, it builds the call from the operands with their outer parentheses removed, binds the call's
 * reference to the static Equals method from EqualsUtil, and formats the new expression.
 */
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.ContextActions.CSharp.Util;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class EqualityOperatorToEqualsAction : OneItemContextActionBase
  {
    public EqualityOperatorToEqualsAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
    }

    private IEqualityExpression FindEqualityExpression()
    {
      return (IEqualityExpression) GetSelectedElement(typeof (IEqualityExpression));
    }

    protected override bool IsAvailableInternal()
    {
      IEqualityExpression expression = FindEqualityExpression();
      if (expression == null)
        return false;

      IEqualityExpressionNode node = (IEqualityExpressionNode) expression.ToTreeNode();

      if (node.OperationSign == null)
        return false;

      // The caret must fall inside the operator token itself; a caret inside either operand does
      // not offer the action.
      return node.OperationSign.GetTreeTextRange().Contains(TreeOffset);
    }

    /// <summary>
    /// Strips any depth of wrapping parentheses by recursion, so `((a))` becomes `a` and `(a) ==
    /// ((b))` ends up as `Equals(a, b)`.
    /// </summary>
    private static IExpression DeParenthize(IExpression expression)
    {
      if (expression is IParenthesizedExpression)
        return DeParenthize(((IParenthesizedExpression)expression).Expression);
      return expression;
    }

    protected override void ExecuteInternal()
    {
      IEqualityExpression expr = FindEqualityExpression();
      IEqualityExpressionNode node = (IEqualityExpressionNode)expr.ToTreeNode();

      IMethod equalsMethod = EqualsUtil.GetStaticEqualsMethod(PsiManager);
      // The template gets a `!` prefix only for `!=`, so `x != y` becomes `!Equals(x, y)` and `x
      // == y` becomes `Equals(x, y)`.
      IExpression result = expr.
        ReplaceBy(PsiManager.ElementFactory.CreateExpression(((node.OperationSign.GetText() == "!=") ? "!" : string.Empty) + "Equals($0, $1)", DeParenthize(expr.LeftOperand), DeParenthize(expr.RightOperand)));

      // With the `!` prefix the replacement is a unary expression, and the invocation is its
      // operand.
      IInvocationExpression invocation = result as IInvocationExpression;
      if (invocation == null)
        invocation = (IInvocationExpression)((IUnaryOperatorExpression)result).Operand;
      
      IReferenceExpression referenceExpression = (IReferenceExpression)invocation.InvokedExpression;
      // Binding the reference ties the bare `Equals` name to the static method that EqualsUtil
      // supplies.
      referenceExpression.Reference.BindTo(equalsMethod);

      FormatWithDefaultProfile(result);
    }

    public override string Text
    {
      get { return "Use Equals"; }
    }
  }
}
