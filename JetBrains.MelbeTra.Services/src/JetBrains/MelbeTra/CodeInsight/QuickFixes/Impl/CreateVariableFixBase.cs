/*
 * Base for fixes that declare a variable-like member or local for an unresolved reference
 * expression. It refuses names that are invoked or that match a delegate target. It guesses the
 * type from every non-invoked usage of the name within a scope. ExecuteTemplate turns those
 * guesses into a single "type" template field over the declared type.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;
using ExpectedTypes = JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class CreateVariableFixBase : CreateFromUsageFixBase
  {
    /// <summary>
    /// Placeholder type text written into each new declaration before the template lets the user
    /// replace it.
    /// </summary>
    protected const string OBJECT = "object";
    IReferenceExpression myReferenceExpression;

    public CreateVariableFixBase(IQualifiableReference reference) : base(reference)
    {
      // Null when the reference is null or is not a reference expression, which makes IsValid
      // false.
      myReferenceExpression = (reference == null) ? null : reference.GetElement() as IReferenceExpression;
    }

    protected override bool IsValid
    {
      get
      {
        return base.IsValid && myReferenceExpression != null;
      }
    }

    protected override bool IsAvailableEx()
    {
      // The fix applies only if the name is not called as a method, the resolve check reports
      // exactly NOT_RESOLVED, and no delegate is found for the reference.
      return InvocationExpressionNavigator.GetByInvokedExpression(myReferenceExpression) == null && Reference.CheckResolveResult() == ResolveErrorType.NOT_RESOLVED &&
             CreateMethodForDelegateFix.GetDelegate(Reference as IQualifiableReference) == null;
    }

    protected IReferenceExpression ReferenceExpression
    {
      get
      { 
        return myReferenceExpression;
      }
    }

    protected bool StartsWithUpperCase()
    {
      string name = Reference.GetName();
      // Asserts the name is non-empty; for example, "count" returns false and "Count" returns
      // true.
      CodeInsightUtil.Assert(name.Length > 0);
      return char.IsUpper(name[0]);
    }

    protected ExpectedTypes.IExpectedTypeConstraint VariableTypeConstraint(IElement scope)
    {
      IExpression[] usages = CollectUsages(scope);
      return QuickFixUtil.GuessTypes(usages);
    }

    protected IExpression[] CollectUsages(IElement scope)
    {
      // QuickFixUtil gathers the matching reference expressions within scope, then invoked ones
      // are dropped.
      IReferenceExpression[] expressions = QuickFixUtil.CollectReferenceExpressions(ReferenceExpression, scope);
      return FilterUsages(expressions);
    }

    protected void ExecuteTemplate(IEditor editor, ExpectedTypes.IExpectedTypeConstraint typeConstraint,
                                   ITreeNode templateFieldRangeNode)
    {
      ExecuteTemplate(editor, typeConstraint, templateFieldRangeNode, TextRange.InvalidRange);
    }

    protected void ExecuteTemplate(IEditor editor, ExpectedTypes.IExpectedTypeConstraint typeConstraint, ITreeNode templateFieldRangeNode, TextRange range)
    {
      // The predefined object type is passed as the default for the template field.
      IDeclaredType def = Predefined.GetInstance(templateFieldRangeNode.GetManager().Solution)
        .Type.Object;
      TemplateFieldInfo info = QuickFixUtil.FieldHolder.GetInfo(CreateTypeTemplateField("type", 
        ExpectedTypesUtil.GetPossibleConcreteTypes(typeConstraint), def), templateFieldRangeNode.GetRange());
      ExecuteTemplate(editor, range, new TemplateFieldInfo[] { info });
    }

    /// <summary>
    /// Keeps only usages that are not invoked, such as `x` but not `x()`.
    /// </summary>
    IExpression[] FilterUsages(IReferenceExpression[] expressions)
    {
      ArrayList res = new ArrayList(expressions.Length);
      foreach (IReferenceExpression expression in expressions)
      {
        if (InvocationExpressionNavigator.GetByInvokedExpression(expression) == null)
          res.Add(expression);
      }
      return (IExpression[]) res.ToArray(typeof (IExpression));
    }
  }
}
