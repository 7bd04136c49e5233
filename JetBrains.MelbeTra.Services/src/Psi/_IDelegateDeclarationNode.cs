/*
 * Syntax-node view of a delegate declaration, giving its parenthesis tokens and its formal
 * parameter list and type usage nodes, both of which can be replaced through setters.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IDelegateDeclarationNode : IDeclarationWithParametersNode, ITypeDeclarationNode, _ITypeDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IDocCommentBlockOwnerNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode EnumKeyword { get; }
    ITokenNode LPar { get; }
    /// <summary>
    /// Params is the parameter list between LPar and RPar; SetParams swaps the whole list node
    /// rather than a single parameter.
    /// </summary>
    IFormalParameterListNode Params { get; }
    ITokenNode RPar { get; }
    ITypeUsageNode TypeUsage { get; }
    IFormalParameterListNode SetParams(IFormalParameterListNode param);
    ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
  }
}
