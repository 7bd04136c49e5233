using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ITryStatement</summary>
	public sealed class TryStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private TryStatementNavigator() {}
		///<summary>Navigate from specific node to parent ITryStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITryStatement, or null if navigation wasn't possible</returns>
		public static ITryStatement GetByCatche(IElement param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is TryStatementStub)
			{
				// Catch clauses take the content role of the try statement.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONTENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ITryStatement)ret;
		}

		///<summary>Navigate from specific node to parent ITryStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITryStatement, or null if navigation wasn't possible</returns>
		public static ITryStatement GetByFinallyBlock(IBlock param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is TryStatementStub)
			{
				// The finally block takes the body role, which is what separates it from the try
				// block.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BODY)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ITryStatement)ret;
		}

		///<summary>Navigate from specific node to parent ITryStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITryStatement, or null if navigation wasn't possible</returns>
		public static ITryStatement GetByTry(IBlock param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is TryStatementStub)
			{
				// The try block takes the block role; the finally block fails this check and
				// returns null.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ITryStatement)ret;
		}

	}
}
