/*
 * Wraps one declared element and answers queries about it for the IDeclaredElementInfo and
 * IModifiersOwner interfaces. Most answers come from casting the element to a narrower interface,
 * such as a type element, namespace, variable or modifiers owner. When the cast fails, the answer
 * is a neutral value: null, false or AccessRights.NONE. The container lookup and the project item
 * lookup build on the element's own containing type, namespace and declarations.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Implementation for the <see cref='Psi.IDeclaredElementInfo'/>
	/// </summary>
	public class DeclaredElementInfo : IDeclaredElementInfo, IModifiersOwner
	{
		/// <summary>
		/// Set only by the constructor, which asserts it is non-null, so every member below
		/// dereferences it without a check.
		/// </summary>
		IDeclaredElement myDeclaredElement;

		public DeclaredElementInfo(IDeclaredElement declaredElement)
		{
			Logger.Assert(declaredElement != null);
			this.myDeclaredElement = declaredElement;
		}

		public IDeclaredElement GetDeclaredElement()
		{
			return myDeclaredElement;
		}

		public DeclaredElementType GetSymbolType()
		{
			return myDeclaredElement.GetElementType();
		}

		public string ShortName
		{
			get {
				return myDeclaredElement.ShortName;
			}
		}

		public string QualifiedName
		{
			get {
				// Only type elements and namespaces yield a qualified name here, so a method,
				// field or variable gives null even though ShortName works for it.
				ITypeElement typeElement = myDeclaredElement as ITypeElement;
				if (typeElement != null) {
					return typeElement.QualifiedName;
				} else {
					INamespace ns = myDeclaredElement as INamespace;
					return ns == null ? null : ns.QualifiedName;
				}
			}
		}

		public bool IsTypeMember
		{
			get {
				return myDeclaredElement is ITypeMember;
			}
		}

		public bool IsTypeElement
		{
			get {
				return myDeclaredElement is ITypeElement;
			}
		}

		public bool IsVariable
		{
			get {
				return myDeclaredElement is IVariable;
			}
		}

		public bool IsInvocable
		{
			get {
				return myDeclaredElement is IInvocable;
			}
		}

		public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
		{
			// The containing type is tried first, so a nested type yields its outer type and only
			// a top-level type reaches its namespace. A member with no containing type, or a
			// namespace itself, yields null.
			ITypeElement containingType = myDeclaredElement.GetContainingType();
			if (containingType != null) {
				return new DeclaredElementInfo(containingType);
			} else if (myDeclaredElement is ITypeElement) {
				INamespace ns = ((ITypeElement)myDeclaredElement).GetContainingNamespace();
				if (ns != null) {
					return new DeclaredElementInfo(ns);
				}
			}

			return null;
		}

		public IModule Module
		{
			get {
				return SharedImplUtil.GetModule(myDeclaredElement);
			}
		}

		public IProjectItem ProjectItem
		{
			get {
				// A namespace is excluded up front because it is not tied to a single file.
				if (myDeclaredElement is INamespace) {
					return null;
				}
				IDeclaration[] declarations = myDeclaredElement.GetDeclarations();
				// A project item comes back only for exactly one declaration: two declarations
				// (for example, parts of a partial class) or none both give null.
				if (declarations.Length == 1) {
					return declarations[0].GetContainingFile().ProjectItem;
				}
				return null;
			}
		}

		#region IModifiersOwner Members

		public PsiManager GetManager()
		{
			return myDeclaredElement.GetManager();
		}

		public AccessRights GetAccessRights()
		{
			// Each modifier query below forwards to the wrapped element when it is a modifiers
			// owner; otherwise it reports no access rights or false.
			IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
			return mo != null ? mo.GetAccessRights() : AccessRights.NONE;
		}

		public bool IsAbstract
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsAbstract : false;
			}
		}

		public bool IsSealed
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsSealed : false;
			}
		}

		public bool IsVirtual
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsVirtual : false;
			}
		}

		public bool IsOverride
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsOverride : false;
			}
		}

		public bool IsStatic
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsStatic : false;
			}
		}

		public bool IsReadonly
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsReadonly : false;
			}
		}

		public bool IsExtern
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsExtern : false;
			}
		}

		public bool IsUnsafe
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsUnsafe : false;
			}
		}

		public bool IsVolatile
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsVolatile : false;
			}
		}

		public bool IsOverridable
		{
			get {
				IModifiersOwner mo = myDeclaredElement as IModifiersOwner;
				return mo != null ? mo.IsOverridable : false;
			}
		}

		#endregion
	}

}
