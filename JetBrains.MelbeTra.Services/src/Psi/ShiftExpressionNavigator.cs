using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IShiftExpression</summary>
	public sealed class ShiftExpressionNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private ShiftExpressionNavigator() {}
		///<summary>Navigate from specific node to parent IShiftExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IShiftExpression, or null if navigation wasn't possible</returns>
		public static IShiftExpression GetByLeftOperand(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ShiftExpressionStub)
			{
				// The left operand is recognised only by the op1 role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_OP1)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IShiftExpression)ret;
		}

		///<summary>Navigate from specific node to parent IShiftExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IShiftExpression, or null if navigation wasn't possible</returns>
		public static IShiftExpression GetByRightOperand(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ShiftExpressionStub)
			{
				// The right operand is recognised only by the op2 role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_OP2)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IShiftExpression)ret;
		}

	}
}
