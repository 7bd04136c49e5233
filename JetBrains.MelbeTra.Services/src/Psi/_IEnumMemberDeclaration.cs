/*
 * Element view of an enum member, giving the enum that declares it and its value expression; the
 * value has a setter, while the declaring enum has none.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IEnumMemberDeclaration : ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IExpression ValueExpression { get; }
    IEnumDeclaration DeclaringEnum { get; }
    IExpression SetValueExpression(IExpression param);
  }
}
