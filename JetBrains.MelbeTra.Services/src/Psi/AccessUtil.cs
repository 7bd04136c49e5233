/*
 * Computes, reads and writes the access level of code elements, and decides whether a resolved
 * symbol may be used from a given place. Default rights follow C# rules chosen by declaration kind
 * and by the kind of type that contains the element. GetAccessRights reads the written modifier
 * from the element's tree node and falls back to the default when none is written. SetAccessRights
 * drops a modifier that would only restate the default, guided by code-style settings, before
 * writing it to the node. IsSymbolAccessible dispatches on the rights to private, protected and
 * internal checks that walk the chain of types enclosing the access site, while
 * HasProblemWithStatic checks for an instance/static mismatch against the context's staticness.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi {
	public abstract class AccessUtil {
		public static AccessRights GetDefaultAccessRights(IElement element) {
			var element_ = element as IOverridableMember;
			if (element_ != null && element_.QualifyingInterfaceType != null)
				return AccessRights.PRIVATE;
			// Static constructors and destructors carry no access level at all, so NONE is
			// returned rather than a default.
			if (element is IConstructorDeclaration && ((IConstructorDeclaration)element).IsStatic)
				return AccessRights.NONE;
			if (element is IDestructorDeclaration)
				return AccessRights.NONE;
			// Members of classes and structs default to private and members of interfaces and
			// enums to public; a type declaration with none of these containers defaults to
			// internal, and anything else left falls back to private.
			var containingTypeDeclaration = element.GetContainingTypeDeclaration();
			if (containingTypeDeclaration is IClassDeclaration || containingTypeDeclaration is IStructDeclaration)
				return AccessRights.PRIVATE;
			if (containingTypeDeclaration is IInterfaceDeclaration || containingTypeDeclaration is IEnumDeclaration)
				return AccessRights.PUBLIC;
			if (element is ITypeDeclaration)
				return AccessRights.INTERNAL;
			return AccessRights.PRIVATE;
		}

		public static AccessRights GetAccessRights(IElement element) {
			// A member of a multiple declaration has no modifiers list of its own, so the list of
			// the enclosing multiple declaration is read instead.
			var listOwner = element.ToTreeNode() as Impl.Tree.IModifiersListOwnerNode;
			if (listOwner == null) {
				var mult = element.ToTreeNode() as IMultipleDeclarationMemberNode;
				if (mult != null)
					listOwner = mult.MultipleDeclaration as Impl.Tree.IModifiersListOwnerNode;
			}
			Logger.Assert(listOwner != null);
			var rights = Impl.ModifiersUtil.GetAccessRightsModifiers(listOwner);
			// NONE means no modifier is written, so the implied default is reported; e.g. an
			// unmodified method in a class yields PRIVATE.
			return rights != AccessRights.NONE ? rights : GetDefaultAccessRights(element);
		}

		public static void SetAccessRights(IElement element, AccessRights rights) {
			// Interface members and explicit implementations of them never carry an access modifier.
			if (element.GetContainingTypeDeclaration() is IInterfaceDeclaration || element is IOverridableMember && ((IOverridableMember) element).QualifyingInterfaceType != null)
				rights = AccessRights.NONE;
			else if (rights == GetDefaultAccessRights(element)) {
				// Only an implied PRIVATE or INTERNAL can be dropped, and only when the matching
				// EXPLICIT_ format setting is off; other rights equal to the default, such as
				// PUBLIC on an enum member, are written as given.
				var settings = CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings;
				if (rights == AccessRights.PRIVATE) {
					if (!settings.EXPLICIT_PRIVATE_MODIFIER)
						rights = AccessRights.NONE;
				}
				else if (rights == AccessRights.INTERNAL) {
					if (!settings.EXPLICIT_INTERNAL_MODIFIER)
						rights = AccessRights.NONE;
				}
			}

			var listOwner = element.ToTreeNode() as Impl.Tree.IModifiersListOwnerNode;
			if (listOwner == null) {
				var mult = element.ToTreeNode() as IMultipleDeclarationMemberNode;
				if (mult != null) {
					// Unlike the read path, the member is first passed to ExtractDeclaration, and
					// only then is its MultipleDeclaration's modifiers list fetched, so the write
					// targets the declaration that holds the member after extraction.
					Impl.MultipleDeclarationUtil.ExtractDeclaration(mult);
					listOwner = mult.MultipleDeclaration as Impl.Tree.IModifiersListOwnerNode;
				}
			}
			Logger.Assert(listOwner != null);
			Impl.ModifiersUtil.SetAccessRightsModifiers(listOwner, rights);
		}

		/// <summary>
		/// A private member is accessible only when the access site lies in the declaring type or a
		/// type nested in it; the first loop walks outward from the site's type looking for the
		/// declaring type, and a member whose container is not a type gives false.
		/// </summary>
		private static bool IsPrivateSymbolAccessible(IDeclaredElementInfo info, IAccessContext context) {
			var containingTypeOrNamespaceInfo = info.GetContainingTypeOrNamespaceInfo();
			var containingDeclaredElement = containingTypeOrNamespaceInfo != null ? containingTypeOrNamespaceInfo.GetDeclaredElement() as ITypeElement : null;
			var accessContainingTypeElement = context.GetAccessContainingTypeElement();
			if (containingDeclaredElement != null) {
				var precedingTypeElement = accessContainingTypeElement;
				var isContained = false;
				while (precedingTypeElement != null) {
					if (containingDeclaredElement.Equals(precedingTypeElement)) {
						isContained = true;
						break;
					}
					precedingTypeElement = precedingTypeElement.GetContainingType();
				}
				if (!isContained)
					return false;
				while (accessContainingTypeElement != null) {
					if (accessContainingTypeElement.Equals(containingDeclaredElement))
						return true;
					accessContainingTypeElement = accessContainingTypeElement.GetContainingType();
				}
			}
			return false;
		}

		private static bool IsProtectedSymbolAccessible(IDeclaredElementInfo info, IAccessContext context) {
			// An access through base is accepted at once, before any type checks.
			if (context.GetQualifierKind() == QualifierKind.BASE)
				return true;
			// A static protected member needs only some type enclosing the access site to derive
			// from the declaring type.
			if (info.IsStatic) {
				var containingType = info.GetDeclaredElement().GetContainingType();
				for (ITypeElement typeElement = context.GetAccessContainingTypeElement(); typeElement != null; typeElement = typeElement.GetContainingType()) {
					if (typeElement.IsSubtypeOf(containingType))
						return true;
				}
				return false;
			}
			// For instance access through a qualifier, the qualifier's type must derive from one
			// of the types enclosing the access site, otherwise access is refused before the
			// declaring-type check.
			var qualifierTypeElement = context.GetQualifierTypeElement();
			var accessContainingTypeElement = context.GetAccessContainingTypeElement();
			if (qualifierTypeElement != null) {
				var containerType = accessContainingTypeElement;
				var isQualtypeInContainerType = false;
				for ( ; containerType != null; containerType = containerType.GetContainingType()) {
					if (qualifierTypeElement.IsSubtypeOf(containerType)) {
						isQualtypeInContainerType = true;
						break;
					}
				}
				if (!isQualtypeInContainerType)
					return false;
			}
			// Finally some type enclosing the site must itself derive from the type that declares
			// the member.
			var infoContainingType = info.GetDeclaredElement().GetContainingType();
			for ( ; accessContainingTypeElement != null; accessContainingTypeElement = accessContainingTypeElement.GetContainingType()) {
				if (accessContainingTypeElement.IsSubtypeOf(infoContainingType))
					return true;
			}
			return false;
		}

		private static bool IsInternalSymbolAccessible(IDeclaredElementInfo info, IAccessContext context) {
			// Internal access compares the symbol's module with the project of the file that
			// contains the access site.
			return info.Module.Equals(context.GetAccessContainingFile().GetProject());
		}

		internal static bool IsSymbolAccessible(IDeclaredElementInfo info, IAccessContext context, AccessRights rights) {
			switch (rights) {
			case AccessRights.PRIVATE:
				return IsPrivateSymbolAccessible(info, context);
			case AccessRights.PROTECTED:
				return IsProtectedSymbolAccessible(info, context);
			case AccessRights.PROTECTED_INTERNAL:
				// Protected internal succeeds if either test passes; PUBLIC and any other rights
				// fall through to true.
				return IsProtectedSymbolAccessible(info, context) || IsInternalSymbolAccessible(info, context);
			case AccessRights.INTERNAL:
				return IsInternalSymbolAccessible(info, context);
			default:
				return true;
			}
		}

		internal static bool IsSymbolAccessible(IDeclaredElementInfo info, IAccessContext context) {
			return IsSymbolAccessible(info, context, info.GetAccessRights());
		}

		/// <summary>
		/// Maps the qualifier kind to which members may follow: base, this or an object expression
		/// admit only instance members, a namespace or type name admits only static ones, and a
		/// missing qualifier admits either.
		/// </summary>
		internal static Staticness GetQualifierStaticness(IQualifier qualifier) {
			if (qualifier == null)
				return Staticness.Any;
			switch (qualifier.GetKind()) {
			case QualifierKind.BASE:
			case QualifierKind.OBJECT: 
			case QualifierKind.THIS:
				return Staticness.OnlyInstance;
			case QualifierKind.NAMESPACE:
			case QualifierKind.TYPE:
				return Staticness.OnlyStatic;
			default:
				return Staticness.Any;
			}
		}

		internal static bool HasProblemWithStatic(ISymbolInfo info, IAccessContext context) {
			// Constructors, namespaces, locals and parameters never raise a static problem;
			// constants and labels, like every other kind, go on to the checks below.
			switch (info.GetSymbolType()) {
			case DeclaredElementType.CONSTRUCTOR:
				return false;
			case DeclaredElementType.NAMESPACE:
			case DeclaredElementType.LOCAL_VARIABLE:
			case DeclaredElementType.LOCAL_CONSTANT:
			case DeclaredElementType.PARAMETER:
				return false;
			case DeclaredElementType.CONSTANT:
			case DeclaredElementType.LABEL:
				break;
			}
			var currentStaticness = context.GetStaticness();
			var qualifierKind = context.GetQualifierKind();
			// For an unqualified instance member, there is no problem when the context allows any
			// staticness and the site's type derives from the declaring type; otherwise the walk
			// moves outward through enclosing types, and reaching the declaring type means the
			// member is used from a nested type, which is reported as a problem.
			if (!info.DeclaredElementInfo.IsStatic && qualifierKind == QualifierKind.NONE) {
				var containingType = info.GetDeclaredElement().GetContainingType();
				var context2 = context.GetAccessContainingTypeElement();
				if (context2 != null) {
					if (currentStaticness == Staticness.Any && context2.IsSubtypeOf(containingType))
						return false;
					do
						context2 = context2.GetContainingType();
					while (context2 != null && context2 != containingType);
					if (context2 != null)
						return true;
				}
			}
			// Otherwise a problem exists when the member's staticness contradicts the context,
			// e.g. a static member where only instance members are allowed, or an instance member
			// after a type name.
			if (currentStaticness == Staticness.Any)
				return false;
			var isStatic = info.DeclaredElementInfo.IsStatic;
			return isStatic && currentStaticness != Staticness.OnlyStatic ||
			       !isStatic && currentStaticness == Staticness.OnlyStatic;
		}
	}
}
