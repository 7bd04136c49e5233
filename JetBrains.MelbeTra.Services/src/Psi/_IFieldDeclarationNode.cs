/*
 * Syntax-node view of a field declaration, giving the equivalence sign token and the type usage
 * node; the constant node names its matching token AssignmentSign instead.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IFieldDeclarationNode : IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IMultipleDeclarationMemberNode, IVariableDeclarationNode, _IVariableDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode EquivalenceSign { get; }
    ITypeUsageNode TypeUsage { get; }
  }
}
