using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IThrowStatement</summary>
	public sealed class ThrowStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private ThrowStatementNavigator() {}
		///<summary>Navigate from specific node to parent IThrowStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IThrowStatement, or null if navigation wasn't possible</returns>
		public static IThrowStatement GetByException(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ThrowStatementStub)
			{
				// Only the expression role under a throw statement marks the thrown value.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_EXPRESSION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IThrowStatement)ret;
		}

	}
}
