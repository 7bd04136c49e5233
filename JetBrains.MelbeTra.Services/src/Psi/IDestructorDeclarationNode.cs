/*
 * Syntax node of a destructor declaration, exposing the tilde token, the name, the parentheses and
 * the formal parameter list.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDestructorDeclarationNode : IFunctionDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		ITokenNode LPar {get;}
		IIdentifierNode Name { get; }
		IFormalParameterListNode Params { get; }
		ITokenNode RPar {get;}
		
		ITokenNode Tilde { get; }
		/// <summary>
		/// Unlike IConstructorDeclarationNode, this interface declares its own SetModifiersList,
		/// because it does not extend IDeclarationWithParametersNode.
		/// </summary>
		IModifiersListNode SetModifiersList(IModifiersListNode param);
		IIdentifierNode SetName(IIdentifierNode param);
		IFormalParameterListNode SetParams(IFormalParameterListNode param);
	}
}
