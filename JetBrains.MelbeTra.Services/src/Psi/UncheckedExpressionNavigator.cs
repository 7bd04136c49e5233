using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IUncheckedExpression</summary>
	public sealed class UncheckedExpressionNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private UncheckedExpressionNavigator() {}
		///<summary>Navigate from specific node to parent IUncheckedExpression by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IUncheckedExpression, or null if navigation wasn't possible</returns>
		public static IUncheckedExpression GetByOperand(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is UncheckedExpressionStub)
			{
				// The operand of an unchecked expression takes the content role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONTENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IUncheckedExpression)ret;
		}

	}
}
