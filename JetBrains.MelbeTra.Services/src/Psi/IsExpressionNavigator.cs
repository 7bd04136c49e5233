
/*
 * Maps an operand expression to the is-expression that holds it, and returns null for a null
 * input, for a parent of another type, or for a child in any role other than the one checked.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class IsExpressionNavigator
	{
		private IsExpressionNavigator()
		{
		}

		public static IIsExpression GetByOperand(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.IsExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IIsExpression) target;
		}
	}
}
