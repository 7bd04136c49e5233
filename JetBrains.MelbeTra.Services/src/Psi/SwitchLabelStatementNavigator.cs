using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ISwitchLabelStatement</summary>
	public sealed class SwitchLabelStatementNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private SwitchLabelStatementNavigator() {}
		///<summary>Navigate from specific node to parent ISwitchLabelStatement by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISwitchLabelStatement, or null if navigation wasn't possible</returns>
		public static ISwitchLabelStatement GetByValueExpression(IExpression param)
		{
			if (param == null)
				return null;

			// The start node must be a CompositeElement at runtime, or this cast throws.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SwitchLabelStatementStub)
			{
				// Only the constant-expression role marks the label's value; other expressions
				// under the label return null.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONSTANT_EXPRESSION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISwitchLabelStatement)ret;
		}

	}
}
