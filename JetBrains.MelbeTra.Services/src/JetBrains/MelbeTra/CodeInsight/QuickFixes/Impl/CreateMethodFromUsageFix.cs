/*
 * Creates a method from an unresolved call such as Foo(a, b). The constructor caches the
 * invocation whose invoked expression is the reference. Availability requires that invocation to
 * be invoked through this exact, still unresolved reference. On execution, every call of the same
 * name in the containing type is gathered and used to guess the return type constraint. The
 * current call's arguments then drive the generated parameter template.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
	internal class CreateMethodFromUsageFix : CreateMethodFixBase
	{
	  #region Cached data and life cycle
		private IInvocationExpression myInvocationExpression;
		
		public CreateMethodFromUsageFix(IReference reference) : base(reference as IQualifiableReference)
		{
			if (reference != null) 
			{
				myInvocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(
          reference.GetElement() as IExpression);
			}
		}
		#endregion

		#region Is valid
	  protected override bool IsValid
	  {
	    get
	    {
	      return base.IsValid && Valid(myInvocationExpression);
	    }
	  }
	  #endregion

	  #region Actual execution

      protected override bool IsAvailableEx()
      {
        IReferenceExpression referenceExpression = myInvocationExpression.InvokedExpression as IReferenceExpression;
        // The reference must be the one the invocation actually calls and must not resolve,
        // otherwise a method already exists to call.
        if (referenceExpression == null || Reference != referenceExpression.Reference || Reference.Resolve() != null)
        {
          return false;
        }

        return this.GetContext().IsApplicable;
      }

	  protected override void ExecuteEx(IEditor editor)
	    {
	      // Usages are gathered across the whole containing type declaration, so every call of the
	      // name there contributes to the return type guess.
	      IReferenceExpression[] references = QuickFixUtil.CollectReferenceExpressions((IReferenceExpression) myInvocationExpression.InvokedExpression, myInvocationExpression.GetContainingTypeDeclaration());
	      IExpression[] usages = FilterMethodUsages(references);
			  IExpectedTypeConstraint retTypeConstraint = QuickFixUtil.GuessTypes(usages);
				
				this.ExecuteEx(editor, myInvocationExpression.Arguments, null, retTypeConstraint, null);
	    }
		#endregion

		#region Util
		/// <summary>
		/// Keeps only the usages that are called and returns their invocation expressions rather
		/// than the references, since the guess works on the value each call produces.
		/// </summary>
		private static IExpression[] FilterMethodUsages(IReferenceExpression[] referenceExpressions)
		{
      ArrayList result = new ArrayList(referenceExpressions.Length);
			foreach (IReferenceExpression referenceExpression in referenceExpressions) 
			{
        IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression);
        if (invocationExpression != null) 
				{
          result.Add(invocationExpression);
				}
			}
      return (IExpression[]) result.ToArray(typeof(IExpression));
		}
		#endregion
	}
}
