/*
 * Returns the goto case statement whose value is the given expression, for example the expression
 * in goto case 1. It takes one hop, and a parent of another type or a different role yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class GotoCaseStatementNavigator
	{
		private GotoCaseStatementNavigator()
		{
		}

		public static IGotoCaseStatement GetByValueExpression(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is GotoCaseStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONSTANT_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IGotoCaseStatement)el;
		}
	}
}
