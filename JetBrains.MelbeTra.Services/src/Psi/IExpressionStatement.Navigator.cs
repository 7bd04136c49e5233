/*
 * Returns the expression statement that wraps the given expression, checking the role with the
 * EXPR constant of ExpressionStatementStub. Any other parent, or a missing parent, gives null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ExpressionStatementNavigator
	{
		private ExpressionStatementNavigator()
		{
		}

		public static IExpressionStatement GetByExpression(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is ExpressionStatementStub)
				if (el.parent.GetChildRole(el) != ExpressionStatementStub.EXPR) return null;
				else el = el.parent;
			else return null;

			return (IExpressionStatement)el;
		}
	}
}
