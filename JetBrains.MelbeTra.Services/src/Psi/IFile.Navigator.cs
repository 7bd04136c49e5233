/*
 * Finds the file that contains a using directive, namespace declaration or type declaration.
 * Namespace and type declarations must sit directly under the file, while a using directive is
 * reached through the file's using list. A mismatch of type or role at any step returns null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class FileNavigator
	{
		private FileNavigator()
		{
		}

		/// <summary>
		/// Two hops: the using list, then the file, with each link in the
		/// CSHARP_ARGLIST_OR_DECL_QUOTE role.
		/// </summary>
		public static IFile GetByImport(IUsingDirective param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is UsingListStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is FileStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			return (IFile)el;
		}

		public static IFile GetByNamespaceDeclaration(INamespaceDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// This matches only a namespace declaration placed directly under the file; a nested
			// one has a different parent and yields null.
			if (el.parent is FileStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IFile)el;
		}

		public static IFile GetByTypeDeclaration(ITypeDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// A type declared inside a namespace has the namespace as its parent, so only a
			// top-level type matches here.
			if (el.parent is FileStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTR_TARGET_SPECIFIER) return null;
				else el = el.parent;
			else return null;

			return (IFile)el;
		}
	}
}
