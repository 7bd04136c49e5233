/*
 * Syntax node for a constructor declaration: the name identifier, the parenthesis tokens and the
 * formal parameter list.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConstructorDeclarationNode : IDeclarationWithParametersNode, IFunctionDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		ITokenNode LPar {get;}
		IIdentifierNode Name { get; }
		IFormalParameterListNode Params { get; }
		ITokenNode RPar {get;}
		/// <summary>
		/// The name and the parameter list can be replaced as subtrees; the parenthesis tokens have
		/// getters only.
		/// </summary>
		IIdentifierNode SetName(IIdentifierNode param);
		IFormalParameterListNode SetParams(IFormalParameterListNode param);
	}
}
