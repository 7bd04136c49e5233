/*
 * Rewrites a one-argument instance `Equals` call into an equality operator expression.
 * IsAvailableInternal finds the selected invocation and requires exactly one argument, the caret
 * inside the call, a qualifier other than `base`, the name `Equals` and a resolved method that
 * passes EqualsUtil.CheckInstanceEquals. ExecuteInternal looks up the same invocation again,
 * widens the target to an enclosing `!` if there is one, and builds the operator expression with a
 * ParametersCollector before replacing the old node and formatting it.
 */
using JetBrains.MelbeTra.ContextActions.CSharp.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  /// <summary>
  /// Offers to rewrite an instance call `x.Equals(y)` as `x == y`, or `!x.Equals(y)` as `x != y`.
  /// </summary>
  [CSharpContextAction]
  public class EqualsThisToEqualsOperatorAction : OneItemContextActionBase
  {
    public EqualsThisToEqualsOperatorAction(ICSharpContextActionDataProvider provider)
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

      if (invocationExpression.Arguments.Length != 1)
        return false;

      // The caret offset must fall inside the call's own text range.
      if (!invocationExpression.GetTreeTextRange().Contains(TreeOffset))
        return false;

      IReferenceExpression invokedExpression = invocationExpression.InvokedExpression as IReferenceExpression;
      if (invokedExpression == null)
        return false;

      IExpression qualifier = invokedExpression.QualifierExpression;
      // Calls through `base` are skipped, because `base == y` cannot be written.
      if (qualifier is IBaseExpression)
        return false;

      // The cheap name test runs before Resolve.
      if (invokedExpression.Reference.GetName() != "Equals")
        return false;

      IMethod method = invokedExpression.Reference.Resolve() as IMethod;

      // The resolved method must pass the instance-Equals check, not the static one.
      if (method == null || !EqualsUtil.CheckInstanceEquals(method))
        return false;

      return true;
    }

    protected override void ExecuteInternal()
    {
      IInvocationExpression invocationExpression = FindInvocationExpression();

      IExpression expressionToReplace = invocationExpression;
      // For `!a.Equals(b)` the `!` node is returned and replaced whole, giving `a != b`; for
      // `a.Equals(b)` there is no such parent, so the result is `a == b`.
      IUnaryOperatorExpression negationExpression = UnaryOperatorExpressionNavigator.GetByOperand(invocationExpression);
      bool negation = false;
      if (negationExpression != null && negationExpression.UnaryOperatorType == UnaryOperatorType.NOT)
      {
        negation = true;
        expressionToReplace = negationExpression;
      }

      // The cast and the later Arguments[0] assume that the checks in IsAvailableInternal hold for
      // this invocation.
      IExpression leftOperand = ((IReferenceExpression) invocationExpression.InvokedExpression).QualifierExpression;

      ParametersCollector collector = new ParametersCollector();
      // An unqualified `Equals(y)` compares the current object, so `this` becomes the left
      // operand.
      if (leftOperand != null)
        collector.AppendParameter(leftOperand);
      else
        collector.Append("this");
      collector.Append(negation ? "!=" : "==");
      collector.AppendParameter(invocationExpression.Arguments[0].Value);

      // The collector's template and its collected parameters become one new expression node,
      // which replaces the chosen node and is then formatted.
      FormatWithDefaultProfile(expressionToReplace.
        ReplaceBy(PsiManager.ElementFactory.CreateExpression(
        collector.GetTemplate(), collector.GetParams())));
    }

    public override string Text
    {
      get { return "Use equality operator"; }
    }
  }
}
