/*
 * Syntax-node view of an event declaration, giving the equivalence sign of an initializer, the
 * braces around accessors, the delegate type usage and an interface qualification node.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IEventDeclarationNode : IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IMultipleDeclarationMemberNode, IVariableDeclarationNode, _IVariableDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode EquivalenceSign { get; }
    IOwnerQualificationNode InterfaceQualification { get; }
    ITokenNode LBrace { get; }
    ITokenNode RBrace { get; }
    IDeclaredTypeUsageNode DelegateTypeUsage { get; }
    /// <summary>
    /// The interface qualification is the only node this interface lets you replace, and it is
    /// replaced whole.
    /// </summary>
    IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param);
  }
}
