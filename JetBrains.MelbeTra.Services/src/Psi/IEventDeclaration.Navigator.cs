/*
 * Finds the event declaration or declarations that own a given accessor, attribute, delegate type
 * name or initializer. Accessor and initializer lookups make one hop to an event declaration and
 * return null on a mismatch. Attribute and delegate-name lookups instead end at a multiple event
 * declaration and return all of its children in the CSHARP_ATTRIBUTE_OR_E_D role. For those two
 * lookups a mismatch along the way yields an empty array, while a null argument still yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class EventDeclarationNavigator
	{
		private EventDeclarationNavigator()
		{
		}

		public static IEventDeclaration GetByAccessorDeclaration(IAccessorDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is EventDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE_PARM_CONSTRAINT_PART) return null;
				else el = el.parent;
			else return null;

			return (IEventDeclaration)el;
		}

		/// <summary>
		/// Callers must handle two results: null for a null argument, and an empty array when the
		/// attribute does not sit in an event group's attribute position.
		/// </summary>
		public static IEventDeclaration[] GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// The four hops match the other attribute lookups, except that the last parent must be
			// a multiple event declaration.
			if (el.parent is AttributeListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			if (el.parent is AttributeSectionStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTR_TARGET_SPECIFIER) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			if (el.parent is AttributeSectionListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			if (el.parent is MultipleEventDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			// Passes the shared empty array to FindChildrenByRole together with the role and casts
			// what comes back, so the result lists the declarations in the matched group.
			IEventDeclaration[] list = EmptyArrays.EMPTY_IEventDeclaration;
			list = (IEventDeclaration[])el.FindChildrenByRole(ChildRole.CSHARP_ATTRIBUTE_OR_E_D, list);
			return list;
		}

		/// <summary>
		/// Two hops: first the declared type usage that holds the name, then the multiple event
		/// declaration that holds that usage in its type role.
		/// </summary>
		public static IEventDeclaration[] GetByDelegateName(IReferenceName param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is DeclaredTypeUsageStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			if (el.parent is MultipleEventDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IEventDeclaration[0];
				else el = el.parent;
			else return new IEventDeclaration[0];

			IEventDeclaration[] list = EmptyArrays.EMPTY_IEventDeclaration;
			list = (IEventDeclaration[])el.FindChildrenByRole(ChildRole.CSHARP_ATTRIBUTE_OR_E_D, list);
			return list;
		}

		/// <summary>
		/// One hop, for an initializer attached directly to a single event declaration.
		/// </summary>
		public static IEventDeclaration GetByInitial(IVariableInitializer param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is EventDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_INITIALIZER) return null;
				else el = el.parent;
			else return null;

			return (IEventDeclaration)el;
		}
	}
}
