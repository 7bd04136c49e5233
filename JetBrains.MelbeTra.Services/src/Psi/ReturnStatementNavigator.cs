using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IReturnStatement</summary>
	public sealed class ReturnStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private ReturnStatementNavigator() {}
		///<summary>Navigate from specific node to parent IReturnStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IReturnStatement, or null if navigation wasn't possible</returns>
		public static IReturnStatement GetByValue(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ReturnStatementStub)
			{
				// Only an expression in the expression role of a return statement is its returned
				// value.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_EXPRESSION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IReturnStatement)ret;
		}

	}
}
