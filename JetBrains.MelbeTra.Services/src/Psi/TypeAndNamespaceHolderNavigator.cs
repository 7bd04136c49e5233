using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ITypeAndNamespaceHolder</summary>
	public sealed class TypeAndNamespaceHolderNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private TypeAndNamespaceHolderNavigator() {}
		///<summary>Navigate from specific node to parent ITypeAndNamespaceHolder by probing various levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITypeAndNamespaceHolder, or null if navigation wasn't possible</returns>
		public static ITypeAndNamespaceHolder GetByImport(IUsingDirective param)
		{
			ITypeAndNamespaceHolder ret = null;
			// A namespace declaration is tried before the file, so the first matching holder is
			// returned.
			ret = NamespaceDeclarationNavigator.GetByImport(param);
			if (ret != null)
				return ret;

			// The file lookup runs only when no namespace declaration matched; if it also fails,
			// ret is null.
			ret = FileNavigator.GetByImport(param);
			if (ret != null)
				return ret;
			return ret;
		}

		///<summary>Navigate from specific node to parent ITypeAndNamespaceHolder by probing various levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITypeAndNamespaceHolder, or null if navigation wasn't possible</returns>
		public static ITypeAndNamespaceHolder GetByNamespaceDeclaration(INamespaceDeclaration param)
		{
			ITypeAndNamespaceHolder ret = null;
			// The enclosing namespace declaration takes precedence over the file.
			ret = NamespaceDeclarationNavigator.GetByNamespaceDeclaration(param);
			if (ret != null)
				return ret;

			ret = FileNavigator.GetByNamespaceDeclaration(param);
			if (ret != null)
				return ret;
			return ret;
		}

		///<summary>Navigate from specific node to parent ITypeAndNamespaceHolder by probing various levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITypeAndNamespaceHolder, or null if navigation wasn't possible</returns>
		public static ITypeAndNamespaceHolder GetByTypeDeclaration(ITypeDeclaration param)
		{
			ITypeAndNamespaceHolder ret = null;
			// The enclosing namespace declaration takes precedence over the file.
			ret = NamespaceDeclarationNavigator.GetByTypeDeclaration(param);
			if (ret != null)
				return ret;

			ret = FileNavigator.GetByTypeDeclaration(param);
			if (ret != null)
				return ret;
			return ret;
		}

	}
}
