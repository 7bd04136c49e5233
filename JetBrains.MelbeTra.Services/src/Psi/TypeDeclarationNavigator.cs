using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ITypeDeclaration</summary>
	public sealed class TypeDeclarationNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private TypeDeclarationNavigator() {}
		///<summary>Navigate from specific node to parent ITypeDeclaration by probing various levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITypeDeclaration, or null if navigation wasn't possible</returns>
		public static IMetaInfoTargetDeclaration GetByAttribute(IAttribute param)
		{
			IMetaInfoTargetDeclaration ret = null;
			// Member-owner declarations are probed first and delegate declarations second; the
			// first non-null result wins.
			ret = MemberOwnerDeclarationNavigator.GetByAttribute(param);
			if (ret != null)
				return ret;

			ret = DelegateDeclarationNavigator.GetByAttribute(param);
			if (ret != null)
				return ret;
			return ret;
		}

	}
}
