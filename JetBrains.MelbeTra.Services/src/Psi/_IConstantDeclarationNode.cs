/*
 * Syntax-node view of a constant declaration, giving the assignment sign token and the type usage
 * node, which has no setter here, unlike the element's scalar type name.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IConstantDeclarationNode : IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IMultipleDeclarationMemberNode, IVariableDeclarationNode, _IVariableDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode AssignmentSign { get; }
    ITypeUsageNode TypeUsage { get; }
  }
}
