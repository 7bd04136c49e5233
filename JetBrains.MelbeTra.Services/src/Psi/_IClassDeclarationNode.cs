/*
 * Syntax-node view of a class declaration, giving the class keyword, the extends list node, which
 * has a setter, and the inherited type usages as an array.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  /// <summary>
  /// Doc comment ownership appears only on this node side, while each base is still paired with its
  /// _I-prefixed twin as on the element side.
  /// </summary>
  public interface _IClassDeclarationNode : IMemberOwnerDeclarationNode, _IMemberOwnerDeclarationNode, ITypeDeclarationNode, _ITypeDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IDocCommentBlockOwnerNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    ITokenNode ClassKeyword { get; }
    IExtendsListNode ExtendsList { get; }
    IDeclaredTypeUsageNode[] InheritedTypeUsages { get; }
    IExtendsListNode SetExtendsList(IExtendsListNode param);
  }
}
