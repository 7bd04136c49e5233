using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ISwitchStatement</summary>
	public sealed class SwitchStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private SwitchStatementNavigator() {}
		///<summary>Navigate from specific node to parent ISwitchStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISwitchStatement, or null if navigation wasn't possible</returns>
		public static ISwitchStatement GetByBlock(IBlock param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SwitchStatementStub)
			{
				// The switch body is the block in the block role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISwitchStatement)ret;
		}

		///<summary>Navigate from specific node to parent ISwitchStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISwitchStatement, or null if navigation wasn't possible</returns>
		public static ISwitchStatement GetByCondition(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SwitchStatementStub)
			{
				// The switch condition is the expression in the content role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONTENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISwitchStatement)ret;
		}

	}
}
