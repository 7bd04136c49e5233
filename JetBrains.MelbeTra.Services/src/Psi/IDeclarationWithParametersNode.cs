/*
 * Node counterpart of IDeclarationWithParameters; its only own member replaces the modifiers list
 * subtree and returns a modifiers list node.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclarationWithParametersNode : IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		
		IModifiersListNode SetModifiersList(IModifiersListNode param);
	}
}
