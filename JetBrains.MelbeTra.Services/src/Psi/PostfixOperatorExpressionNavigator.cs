
/*
 * Returns the postfix operator expression whose operand is the given expression, checking one
 * parent level; null input, another parent type or another slot gives null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class PostfixOperatorExpressionNavigator
	{
		private PostfixOperatorExpressionNavigator()
		{
		}

		/// <summary>
		/// Matches only the operand slot, role 35.
		/// </summary>
		public static IPostfixOperatorExpression GetByOperand(IExpression param)
		{
			if (param == null)
				return null;
			// Input that is not a CompositeElement throws on this cast.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.PostfixOperatorExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IPostfixOperatorExpression) target;
		}
	}
}
