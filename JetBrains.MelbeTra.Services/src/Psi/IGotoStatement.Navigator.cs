/*
 * Returns the goto statement that names the given label reference as its target. It makes a single
 * checked hop to the parent and returns null on any mismatch.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class GotoStatementNavigator
	{
		private GotoStatementNavigator()
		{
		}

		public static IGotoStatement GetByTarget(ILabelReferenceElement param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is GotoStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_LABEL_REFERENCE) return null;
				else el = el.parent;
			else return null;

			return (IGotoStatement)el;
		}
	}
}
