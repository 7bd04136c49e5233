/*
 * Returns the general catch clause whose body is the given block, in one checked hop. A block in
 * any other position, or with another parent type, yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class GeneralCatchClauseNavigator
	{
		private GeneralCatchClauseNavigator()
		{
		}

		public static IGeneralCatchClause GetByBody(IBlock param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is GeneralCatchClauseStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BODY) return null;
				else el = el.parent;
			else return null;

			return (IGeneralCatchClause)el;
		}
	}
}
