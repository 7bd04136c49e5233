/*
 * Syntax-node view of an indexer, giving the brackets around its formal parameter list, the braces
 * around its accessors, the type usage and an interface qualification. The parameter list, the
 * type usage and the interface qualification each have a setter.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IIndexerDeclarationNode : IDeclarationWithParametersNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    IOwnerQualificationNode InterfaceQualification { get; }
    ITokenNode LBrace { get; }
    /// <summary>
    /// LBracket and RBracket enclose Params, whereas the delegate node wraps its parameters in LPar
    /// and RPar.
    /// </summary>
    ITokenNode LBracket { get; }
    IFormalParameterListNode Params { get; }
    ITokenNode RBrace { get; }
    ITokenNode RBracket { get; }
    ITypeUsageNode TypeUsage { get; }
    IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param);
    IFormalParameterListNode SetParams(IFormalParameterListNode param);
    ITypeUsageNode SetTypeUsage(ITypeUsageNode param);
  }
}
