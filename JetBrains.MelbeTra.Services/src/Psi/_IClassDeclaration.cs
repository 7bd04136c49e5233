/*
 * Element view of a class declaration that combines the member-owner, type, type-member, modifier
 * and metadata-target declaration contracts. Members are exposed as one array per kind: constants,
 * constructors, destructors, events, fields, indexers, methods, nested types, operators and
 * properties. Each of these ten kinds has a matching trio of edits: insert before an anchor,
 * insert after an anchor, and remove. Code that changes a class's members must call the trio for
 * that member's kind, because no single method here takes a member of any kind.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  /// <summary>
  /// Each base contract is listed twice, once as its I-prefixed interface and once as the
  /// _I-prefixed twin, so an implementation must satisfy both.
  /// </summary>
  public interface _IClassDeclaration : IMemberOwnerDeclaration, _IMemberOwnerDeclaration, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    /// <summary>
    /// Member declarations are grouped by kind, one array each; nested types are typed as
    /// ITypeDeclaration, so any type declaration fits there, not only classes.
    /// </summary>
    IConstantDeclaration[] ConstantDeclarations { get; }
    IConstructorDeclaration[] ConstructorDeclarations { get; }
    IDestructorDeclaration[] DestructorDeclarations { get; }
    IEventDeclaration[] EventDeclarations { get; }
    IFieldDeclaration[] FieldDeclarations { get; }
    IIndexerDeclaration[] IndexerDeclarations { get; }
    IMethodDeclaration[] MethodDeclarations { get; }
    ITypeDeclaration[] NestedTypeDeclarations { get; }
    IOperatorDeclaration[] OperatorDeclarations { get; }
    IPropertyDeclaration[] PropertyDeclarations { get; }
    /// <summary>
    /// Inserts a member before an anchor of the same kind; the anchor's parameter type matches the
    /// inserted member's type, so an anchor cannot be taken from another kind's array.
    /// </summary>
    IConstantDeclaration AddConstantDeclarationBefore(IConstantDeclaration param, IConstantDeclaration anchor);
    IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor);
    IDestructorDeclaration AddDestructorDeclarationBefore(IDestructorDeclaration param, IDestructorDeclaration anchor);
    IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor);
    IFieldDeclaration AddFieldDeclarationBefore(IFieldDeclaration param, IFieldDeclaration anchor);
    IIndexerDeclaration AddIndexerDeclarationBefore(IIndexerDeclaration param, IIndexerDeclaration anchor);
    IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
    ITypeDeclaration AddNestedTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor);
    IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor);
    IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor);
    /// <summary>
    /// Inserts a member after an anchor of the same kind, mirroring the Before methods one for one.
    /// </summary>
    IConstantDeclaration AddConstantDeclarationAfter(IConstantDeclaration param, IConstantDeclaration anchor);
    IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor);
    IDestructorDeclaration AddDestructorDeclarationAfter(IDestructorDeclaration param, IDestructorDeclaration anchor);
    IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor);
    IFieldDeclaration AddFieldDeclarationAfter(IFieldDeclaration param, IFieldDeclaration anchor);
    IIndexerDeclaration AddIndexerDeclarationAfter(IIndexerDeclaration param, IIndexerDeclaration anchor);
    IMethodDeclaration AddMethodDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
    ITypeDeclaration AddNestedTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor);
    IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor);
    IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor);
    /// <summary>
    /// Removes a member declaration of the given kind, found by the declaration itself rather than
    /// by an index.
    /// </summary>
    void RemoveConstantDeclaration(IConstantDeclaration param);
    void RemoveConstructorDeclaration(IConstructorDeclaration param);
    void RemoveDestructorDeclaration(IDestructorDeclaration param);
    void RemoveEventDeclaration(IEventDeclaration param);
    void RemoveFieldDeclaration(IFieldDeclaration param);
    void RemoveIndexerDeclaration(IIndexerDeclaration param);
    void RemoveMethodDeclaration(IMethodDeclaration param);
    void RemoveNestedTypeDeclaration(ITypeDeclaration param);
    void RemoveOperatorDeclaration(IOperatorDeclaration param);
    void RemovePropertyDeclaration(IPropertyDeclaration param);
  }
}
