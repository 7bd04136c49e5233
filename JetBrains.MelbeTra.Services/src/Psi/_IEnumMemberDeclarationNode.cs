/*
 * Syntax-node view of an enum member, adding the equivalence operator token that precedes an
 * explicit value.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IEnumMemberDeclarationNode : ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode EquivalenceOp { get; }
  }
}
