/*
 * Maps a type name back to the foreach variable declaration that uses it, in two hops. The first
 * hop goes to the type usage holding the name and the second to the declaration holding that
 * usage, both in the CSHARP_TYPE role. Any other parent chain yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ForeachVariableDeclarationNavigator
	{
		private ForeachVariableDeclarationNavigator()
		{
		}

		public static IForeachVariableDeclaration GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is TypeUsageStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForeachVariableDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return null;
				else el = el.parent;
			else return null;

			return (IForeachVariableDeclaration)el;
		}
	}
}
