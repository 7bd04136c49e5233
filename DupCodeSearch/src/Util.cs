/*
 * Decides whether an expression could become a parameter by checking it and then its descendants.
 * A check fails when an expression is not a plain read, forms an expression statement, or resolves
 * to one of the given locals. The first failure sets a stop flag, which both halts the walk and
 * becomes the false result.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
	class Util
	{
		public static bool CanExpressionBeParameter (IExpression expr, ArrayList locals)
		{
			CanBeParameterProcessor processor = new CanBeParameterProcessor (locals);
			// The root is checked first, so a failing root skips the descendant walk.
			processor.ProcessBeforeInterior (expr);
			if (!processor.ProcessingIsFinished)
				expr.ProcessDescendants (processor);
			return processor.Result;
		}

		private class CanBeParameterProcessor : IRecursiveElementProcessor
		{
			private readonly ArrayList myLocals;
			private bool myStopFlag = false;

			public CanBeParameterProcessor (ArrayList locals)
			{
				myLocals = locals;
			}

			public bool Result
			{
				get 
				{
					return !myStopFlag;
				}
			}

			public void ProcessBeforeInterior(IElement element)
			{
				IExpression expr = element as IExpression;
				if (expr != null)
				{
					if (!CanBeParameter (expr))
						myStopFlag = true;
				}
			}

			private bool CanBeParameter (IExpression expr)
			{
				if (expr.GetAccessType() != ExpressionAccessType.Read)
					return false;
				// An expression that makes up a whole expression statement, such as a call used as
				// a statement, is rejected.
				if (ExpressionStatementNavigator.GetByExpression (expr) != null)
					return false;
				if (expr is IReferenceExpression)
				{
					IDeclaredElement decl = ((IReferenceExpression) expr).Reference.Resolve();
					// A value defined inside the fragment cannot be passed in from outside.
					if (decl != null && myLocals.Contains (decl))
						return false;
				}
				return true;
			}

			public bool InteriorShouldBeProcessed(IElement element)
			{
				// Once any check fails, no further subtrees are entered.
				return !myStopFlag;
			}

			public bool ProcessingIsFinished
			{
				get
				{
					return myStopFlag;
				}
			}

			public void ProcessAfterInterior(IElement element)
			{
			}
		}
	}
}
