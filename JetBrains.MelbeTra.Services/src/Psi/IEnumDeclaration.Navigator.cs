/*
 * Finds the enum declaration that owns a given attribute or enum member by climbing parent links
 * in the syntax tree. At each step the parent must be of the expected stub type and must hold the
 * current node in the expected role. The walk then moves up one level, and any mismatch ends it
 * with null. The last ancestor reached is cast to IEnumDeclaration.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class EnumDeclarationNavigator
	{
		private EnumDeclarationNavigator()
		{
		}

		public static IEnumDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			// The argument must be a CompositeElement at runtime, or this cast throws.
			CompositeElement el = (CompositeElement)param;

			// The attribute path makes four checked hops: attribute list, attribute section,
			// section list, then the enum declaration, which must hold the section list as its
			// attributes.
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

			if (el.parent is EnumDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
				else el = el.parent;
			else return null;

			return (IEnumDeclaration)el;
		}

		public static IEnumDeclaration GetByEnumMemberDeclaration(IEnumMemberDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// An enum member makes two hops: first the enum body, where it sits in the comma-list
			// role, then the declaration holding that body.
			if (el.parent is EnumBodyStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_COMMA_LIST) return null;
				else el = el.parent;
			else return null;

			if (el.parent is EnumDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BLOCK) return null;
				else el = el.parent;
			else return null;

			return (IEnumDeclaration)el;
		}
	}
}
