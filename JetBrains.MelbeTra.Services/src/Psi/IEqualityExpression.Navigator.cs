/*
 * Maps an operand back to the equality expression that contains it. Both lookups make a single hop
 * up the tree and differ only in the role they require: CSHARP_OP1 for the left side and
 * CSHARP_OP2 for the right. An operand sitting in the other slot therefore yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class EqualityExpressionNavigator
	{
		private EqualityExpressionNavigator()
		{
		}

		public static IEqualityExpression GetByLeftOperand(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// A parent that is not an equality expression, including a null parent, fails here.
			if (el.parent is EqualityExpressionStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_OP1) return null;
				else el = el.parent;
			else return null;

			return (IEqualityExpression)el;
		}

		public static IEqualityExpression GetByRightOperand(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is EqualityExpressionStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_OP2) return null;
				else el = el.parent;
			else return null;

			return (IEqualityExpression)el;
		}
	}
}
