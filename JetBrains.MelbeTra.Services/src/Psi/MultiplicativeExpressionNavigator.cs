
/*
 * Climbs from an operand of a multiplicative expression to the expression one level up. It checks
 * that the parent is a multiplicative node and that the operand sits in the requested slot, and
 * any mismatch or null input returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class MultiplicativeExpressionNavigator
	{
		private MultiplicativeExpressionNavigator()
		{
		}

		/// <summary>
		/// Matches only the left operand, the first operand slot.
		/// </summary>
		public static IMultiplicativeExpression GetByLeftOperand(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.MultiplicativeExpressionStub) 
			{
				// An expression passed to the wrong lookup, such as a right operand here, fails
				// this role check and returns null.
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IMultiplicativeExpression) target;
		}

		/// <summary>
		/// Matches only the right operand, the second operand slot.
		/// </summary>
		public static IMultiplicativeExpression GetByRightOperand(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.MultiplicativeExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IMultiplicativeExpression) target;
		}
	}
}
