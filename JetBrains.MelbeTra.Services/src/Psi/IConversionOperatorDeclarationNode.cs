/*
 * Syntax node for a conversion operator declaration, adding to the operator declaration node a
 * target type usage, both parentheses and a Modifier token.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConversionOperatorDeclarationNode : IOperatorDeclarationNode, _IOperatorDeclarationNode, IDeclarationWithParametersNode, IFunctionDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, IDocCommentBlockOwnerNode, ITreeNode
	{
	    ITypeUsageNode TypeUsage { get; }
	    ITokenNode RPar { get; }
	    ITokenNode LPar { get; }
		/// <summary>
		/// A single token, kept apart from the modifiers list that the inherited SetModifiersList
		/// replaces.
		/// </summary>
		ITokenNode Modifier { get; }
	}
}
