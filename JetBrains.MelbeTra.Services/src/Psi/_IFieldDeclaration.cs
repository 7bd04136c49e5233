/*
 * Element view of a field declaration, giving its initializer and scalar type name, each with a
 * setter, alongside SetType inherited from the variable declaration contract.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IFieldDeclaration : IVariableDeclaration, _IVariableDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IVariableInitializer Initial { get; }
    IReferenceName ScalarTypeName { get; }
    IVariableInitializer SetInitial(IVariableInitializer param);
    IReferenceName SetScalarTypeName(IReferenceName param);
  }
}
