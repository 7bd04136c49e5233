using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IReferenceName</summary>
	public sealed class ReferenceNameNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private ReferenceNameNavigator() {}
		///<summary>Navigate from specific node to parent IReferenceName by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IReferenceName, or null if navigation wasn't possible</returns>
		public static IReferenceName GetByQualifier(IReferenceName param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ReferenceNameStub)
			{
				// Only a name in the element role of an enclosing reference name counts as its
				// qualifier.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ELEMENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IReferenceName)ret;
		}

	}
}
