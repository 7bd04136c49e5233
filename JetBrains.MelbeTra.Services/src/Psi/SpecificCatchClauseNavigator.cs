using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ISpecificCatchClause</summary>
	public sealed class SpecificCatchClauseNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private SpecificCatchClauseNavigator() {}
		///<summary>Navigate from specific node to parent ISpecificCatchClause by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISpecificCatchClause, or null if navigation wasn't possible</returns>
		public static ISpecificCatchClause GetByBody(IBlock param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SpecificCatchClauseStub)
			{
				// The catch body is recognised by the body role, so a block in another role under
				// the clause returns null.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BODY)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISpecificCatchClause)ret;
		}

		///<summary>Navigate from specific node to parent ISpecificCatchClause by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISpecificCatchClause, or null if navigation wasn't possible</returns>
		public static ISpecificCatchClause GetByExceptionDeclaration(ICatchVariableDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SpecificCatchClauseStub)
			{
				// The catch variable is held in the content role of the clause.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONTENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISpecificCatchClause)ret;
		}

	}
}
