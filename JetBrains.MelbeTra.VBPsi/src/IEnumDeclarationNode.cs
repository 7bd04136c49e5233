/*
 * Declares the syntax node for an Enum block. It holds the Enum keyword, an As keyword with the
 * underlying type, the End Enum token and the member declaration nodes.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEnumDeclarationNode : 
		ITypeMemberDeclarationNode, ITypeDeclarationNode, INamespaceMemberDeclarationNode, 
		IVBDeclarationNode, _IVBDeclarationNode, 
		ITypeMemberOwnerDeclarationNode, _ITypeMemberOwnerDeclarationNode
	{
		ITokenNode AsKeyword          { get; }
		/// <summary>
		/// The underlying type is a single token rather than a type usage node. Like the other
		/// tokens here, it has no setter.
		/// </summary>
		ITokenNode BaseTypeName       { get; }
		ITokenNode EndEnum            { get; }
		ITokenNode EnumKeyword        { get; }
		IEnumMemberDeclarationNode[] EnumMemberDeclarationsNode { get;}

		/// <summary>
		/// The member nodes are the only child with edit methods.
		/// </summary>
		IEnumMemberDeclarationNode AddEnumMemberDeclarationsNodeBefore(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor);
		IEnumMemberDeclarationNode AddEnumMemberDeclarationsNodeAfter(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor);
		void RemoveEnumMemberDeclarationsNode(IEnumMemberDeclarationNode param);
	}
}
