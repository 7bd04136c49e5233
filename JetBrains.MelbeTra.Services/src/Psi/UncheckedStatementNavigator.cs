using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IUncheckedStatement</summary>
	public sealed class UncheckedStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private UncheckedStatementNavigator() {}
		///<summary>Navigate from specific node to parent IUncheckedStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IUncheckedStatement, or null if navigation wasn't possible</returns>
		public static IUncheckedStatement GetByBody(IBlock param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is UncheckedStatementStub)
			{
				// Only the block in the body role of an unchecked statement counts as its body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BODY)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IUncheckedStatement)ret;
		}

	}
}
