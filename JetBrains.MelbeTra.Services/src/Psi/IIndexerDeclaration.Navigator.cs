/*
 * Finds the indexer declaration that owns a given accessor, attribute or parameter by climbing
 * parent links. Accessors sit directly under the indexer, parameters sit in its formal parameter
 * list, and attributes take the usual four-hop route through list, section and section list. At
 * every hop the parent's stub type and the child's role must match. Otherwise the lookup returns
 * null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class IndexerDeclarationNavigator
	{
		private IndexerDeclarationNavigator()
		{
		}

		/// <summary>
		/// One hop, with the accessor in the indexer's CSHARP_SCOPE_BODY role.
		/// </summary>
		public static IIndexerDeclaration GetByAccessorDeclaration(IAccessorDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is IndexerDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_SCOPE_BODY) return null;
				else el = el.parent;
			else return null;

			return (IIndexerDeclaration)el;
		}

		/// <summary>
		/// Four hops: attribute list, section, section list, then the indexer, which must hold the
		/// section list as its attributes.
		/// </summary>
		public static IIndexerDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is AttributeListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is AttributeSectionStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTR_TARGET_SPECIFIER) return null;
				else el = el.parent;
			else return null;

			if (el.parent is AttributeSectionListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is IndexerDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
				else el = el.parent;
			else return null;

			return (IIndexerDeclaration)el;
		}

		/// <summary>
		/// Two hops: the formal parameter list, where the parameter has the CSHARP_PARAMETER role,
		/// then the indexer, which holds that list in the CSHARP_ITERATOR_OR_PARAMS role.
		/// </summary>
		public static IIndexerDeclaration GetByParameterDeclaration(IParameterDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is FormalParameterListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_PARAMETER) return null;
				else el = el.parent;
			else return null;

			if (el.parent is IndexerDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ITERATOR_OR_PARAMS) return null;
				else el = el.parent;
			else return null;

			return (IIndexerDeclaration)el;
		}
	}
}
