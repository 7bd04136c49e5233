/*
 * Element view of an event declaration, giving its delegate type name and its initializer, both
 * replaceable, plus an ordered array of accessor declarations.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IEventDeclaration : IVariableDeclaration, _IVariableDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IAccessorDeclaration[] AccessorDeclarations { get; }
    IVariableInitializer Initial { get; }
    IReferenceName DelegateName { get; }
    IReferenceName SetDelegateName(IReferenceName param);
    IVariableInitializer SetInitial(IVariableInitializer param);
    /// <summary>
    /// Accessors are inserted before or after an anchor accessor and removed by reference; Initial
    /// and AccessorDeclarations cover the two C# event forms, field-like and with accessors.
    /// </summary>
    IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
    IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);
    void RemoveAccessorDeclaration(IAccessorDeclaration param);
  }
}
