/*
 * Returns the expression initializer whose value is the given expression. It returns null if the
 * expression's parent is not such an initializer or holds it under another role. The role constant
 * comes from ExpressionInitializerStub itself, not from ChildRole.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ExpressionInitializerNavigator
	{
		private ExpressionInitializerNavigator()
		{
		}

		public static IExpressionInitializer GetByValue(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is ExpressionInitializerStub)
				if (el.parent.GetChildRole(el) != ExpressionInitializerStub.EXPR) return null;
				else el = el.parent;
			else return null;

			return (IExpressionInitializer)el;
		}
	}
}
