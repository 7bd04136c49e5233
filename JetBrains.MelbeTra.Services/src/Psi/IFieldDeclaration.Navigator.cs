/*
 * Finds field declarations from their attribute, initializer or type name by walking up parent
 * links. Initializer lookup makes one hop and returns a single declaration or null. Attribute and
 * type-name lookups reach a multiple field declaration and return all of its children found under
 * the CSHARP_ATTR_TARGET_SPECIFIER role. For those, any mismatch yields an empty array, and only a
 * null argument yields null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class FieldDeclarationNavigator
	{
		private FieldDeclarationNavigator()
		{
		}

		/// <summary>
		/// Four checked hops: attribute list, section, section list, then the multiple field
		/// declaration holding the list as its attributes.
		/// </summary>
		public static IFieldDeclaration[] GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is AttributeListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			if (el.parent is AttributeSectionStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTR_TARGET_SPECIFIER) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			if (el.parent is AttributeSectionListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			if (el.parent is MultipleFieldDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			// The empty typed array and the role go to FindChildrenByRole, and its result is cast
			// back to the field array type.
			IFieldDeclaration[] list = EmptyArrays.EMPTY_IFieldDeclaration;
			list = (IFieldDeclaration[])el.FindChildrenByRole(ChildRole.CSHARP_ATTR_TARGET_SPECIFIER, list);
			return list;
		}

		/// <summary>
		/// One hop; the initializer must be a direct child of a single field declaration in the
		/// initializer role.
		/// </summary>
		public static IFieldDeclaration GetByInitial(IVariableInitializer param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is FieldDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_INITIALIZER) return null;
				else el = el.parent;
			else return null;

			return (IFieldDeclaration)el;
		}

		/// <summary>
		/// Two hops, each in the type role: the type usage holding the name, then the multiple
		/// field declaration holding that usage.
		/// </summary>
		public static IFieldDeclaration[] GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is TypeUsageStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			if (el.parent is MultipleFieldDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IFieldDeclaration[0];
				else el = el.parent;
			else return new IFieldDeclaration[0];

			IFieldDeclaration[] list = EmptyArrays.EMPTY_IFieldDeclaration;
			list = (IFieldDeclaration[])el.FindChildrenByRole(ChildRole.CSHARP_ATTR_TARGET_SPECIFIER, list);
			return list;
		}
	}
}
