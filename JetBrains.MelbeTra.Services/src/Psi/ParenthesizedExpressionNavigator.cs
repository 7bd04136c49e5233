
/*
 * Returns the parenthesized expression that directly wraps an expression. It takes one parent
 * step, checked for node class and the child's role, and returns null otherwise.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class ParenthesizedExpressionNavigator
	{
		private ParenthesizedExpressionNavigator()
		{
		}

		/// <summary>
		/// Returns the parentheses wrapping the expression, matched by role 36.
		/// </summary>
		public static IParenthesizedExpression GetByExpression(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ParenthesizedExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 36)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IParenthesizedExpression) target;
		}
	}
}
