/*
 * Maps an attribute or a value expression back to the enum member declaration that owns it by
 * walking up parent links. Each hop checks the parent's stub type and the role the child fills
 * there. The first failed check returns null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class EnumMemberDeclarationNavigator
	{
		private EnumMemberDeclarationNavigator()
		{
		}

		public static IEnumMemberDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// Climbs attribute list, section, section list and member declaration in that order,
			// so an attribute anywhere else yields null.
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

			if (el.parent is EnumMemberDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
				else el = el.parent;
			else return null;

			return (IEnumMemberDeclaration)el;
		}

		/// <summary>
		/// This takes one hop: the expression must be a direct child of the member declaration in
		/// the role checked below, as in the value of A = 1.
		/// </summary>
		public static IEnumMemberDeclaration GetByValueExpression(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// A null parent also fails the is test, so a detached expression returns null instead
			// of throwing.
			if (el.parent is EnumMemberDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTR_TARGET_SPECIFIER) return null;
				else el = el.parent;
			else return null;

			return (IEnumMemberDeclaration)el;
		}
	}
}
