using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IRelationalExpression</summary>
	public sealed class RelationalExpressionNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private RelationalExpressionNavigator() {}
		///<summary>Navigate from specific node to parent IRelationalExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IRelationalExpression, or null if navigation wasn't possible</returns>
		public static IRelationalExpression GetByLeftOperand(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is RelationalExpressionStub)
			{
				// The left operand is told apart from the right only by the op1 role, not by its
				// position.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_OP1)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IRelationalExpression)ret;
		}

		///<summary>Navigate from specific node to parent IRelationalExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IRelationalExpression, or null if navigation wasn't possible</returns>
		public static IRelationalExpression GetByRightOperand(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is RelationalExpressionStub)
			{
				// The right operand must hold the op2 role; the same expression as op1 returns
				// null here.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_OP2)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IRelationalExpression)ret;
		}

	}
}
