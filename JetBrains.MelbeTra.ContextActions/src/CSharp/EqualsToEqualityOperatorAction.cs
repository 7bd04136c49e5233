/*
 * Rewrites a call `Equals(a, b)` into `a == b`, and `!Equals(a, b)` into `a != b`. Before it is
 * offered, the selected invocation must pass several checks. It must not stand alone as a
 * statement and must hold the caret. It must call a reference named Equals with exactly two
 * arguments that both have values, and that reference must resolve to a method accepted by
 * EqualsUtil.CheckStaticEquals. When run, it replaces either the invocation or its enclosing `!`
 * expression and formats the result.
 */
using JetBrains.MelbeTra.ContextActions.CSharp.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class EqualsToEqualityOperatorAction : OneItemContextActionBase
  {
    public EqualsToEqualityOperatorAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
    }

    private IInvocationExpression FindInvocationExpression()
    {
      return (IInvocationExpression) GetSelectedElement(typeof (IInvocationExpression));
    }

    protected override bool IsAvailableInternal()
    {
      IInvocationExpression invocationExpression = FindInvocationExpression();
      if (invocationExpression == null)
        return false;

      // A call that forms a whole statement is skipped, because `a == b;` on its own is not a
      // valid C# statement.
      if (ExpressionStatementNavigator.GetByExpression(invocationExpression) != null)
        return false;

      IReferenceExpression invokedExpression = invocationExpression.InvokedExpression as IReferenceExpression;
      if (invokedExpression == null || invokedExpression.Reference == null)
        return false;

      if (!invocationExpression.GetTreeTextRange().Contains(TreeOffset))
        return false;

      if (invocationExpression.Arguments.Length != 2 || invocationExpression.Arguments[0].Value == null ||
          invocationExpression.Arguments[1].Value == null)
        return false;

      // The name is tested before Resolve is called, so calls to other methods are rejected
      // without resolving them.
      if (invokedExpression.Reference.GetName() != "Equals")
        return false;

      IMethod method = invokedExpression.Reference.Resolve() as IMethod;

      if (method == null)
        return false;

      // EqualsUtil decides which resolved Equals methods qualify; an Equals call that resolves
      // elsewhere makes the action unavailable.
      return EqualsUtil.CheckStaticEquals(method);
    }

    protected override void ExecuteInternal()
    {
      IInvocationExpression invocationExpression = FindInvocationExpression();

      // If the call is the operand of a `!`, the whole `!Equals(a, b)` is replaced by `a != b`. If
      // it is the operand of any other unary operator, only the call itself is replaced, using
      // `==`.
      IExpression expressionToReplace = UnaryOperatorExpressionNavigator.GetByOperand(invocationExpression);
      if (expressionToReplace != null && ((IUnaryOperatorExpression)expressionToReplace).UnaryOperatorType != UnaryOperatorType.NOT)
        expressionToReplace = null;

      string opertor = expressionToReplace != null ? "!=" : "==";

      if (expressionToReplace == null)
        expressionToReplace = invocationExpression;

      // The two argument expressions go into the `$0` and `$2` slots, with the operator text
      // between them.
      FormatWithDefaultProfile(expressionToReplace
        .ReplaceBy(PsiManager.ElementFactory.CreateExpression(
        "$0 $1 $2",
        invocationExpression.Arguments[0].Value, opertor, invocationExpression.Arguments[1].Value)));
    }

    public override string Text
    {
      get { return "Use equality operator"; }
    }
  }
}
