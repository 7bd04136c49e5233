/*
 * Element view of a constant declaration, holding its value expression and scalar type name, each
 * with a setter; as a variable declaration it also takes SetType.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IConstantDeclaration : IVariableDeclaration, _IVariableDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IExpression ValueExpression { get; }
    IReferenceName ScalarTypeName { get; }
    IReferenceName SetScalarTypeName(IReferenceName param);
    IExpression SetValueExpression(IExpression param);
  }
}
