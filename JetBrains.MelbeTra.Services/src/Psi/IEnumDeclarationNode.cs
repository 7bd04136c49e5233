/*
 * Syntax node of an enum declaration, adding to the type declaration roles the enum keyword and
 * the underlying type usage.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnumDeclarationNode : IMemberOwnerDeclarationNode, _IMemberOwnerDeclarationNode, ITypeDeclarationNode, _ITypeDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IDocCommentBlockOwnerNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		ITokenNode EnumKeyword { get; }
		/// <summary>
		/// A declared type usage node, the same kind IEnumBaseNode holds as its underlying type.
		/// </summary>
		IDeclaredTypeUsageNode UnderlyingTypeUsage { get; }
	}	
}
