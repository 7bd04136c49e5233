/*
 * Element view of an indexer declaration, which takes its parameters from the
 * parameterized-declaration base and holds an ordered array of accessor declarations.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IIndexerDeclaration : IDeclarationWithParameters, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IAccessorDeclaration[] AccessorDeclarations { get; }
    /// <summary>
    /// Accessors are added before or after an anchor accessor and removed by reference, the same
    /// pattern the event declaration uses.
    /// </summary>
    IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
    IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);
    void RemoveAccessorDeclaration(IAccessorDeclaration param);
  }
}
