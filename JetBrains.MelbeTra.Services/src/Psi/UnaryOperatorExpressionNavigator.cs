using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IUnaryOperatorExpression</summary>
	public sealed class UnaryOperatorExpressionNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private UnaryOperatorExpressionNavigator() {}
		///<summary>Navigate from specific node to parent IUnaryOperatorExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IUnaryOperatorExpression, or null if navigation wasn't possible</returns>
		public static IUnaryOperatorExpression GetByOperand(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is UnaryOperatorExpressionStub)
			{
				// The operand is recognised by the member role of the unary expression.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_MEMBER)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IUnaryOperatorExpression)ret;
		}

	}
}
