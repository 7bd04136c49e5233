namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Enum member: ValueExpression is the optional explicit value, and DeclaringEnum is the enum
  /// that holds the member.
  /// </summary>
  public interface _IEnumMemberDeclaration : ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner  {
    IExpression ValueExpression { get; }
    IEnumDeclaration DeclaringEnum { get; }
    /// <summary>
    /// Returns the expression now held by the tree.
    /// </summary>
    IExpression SetValueExpression(IExpression param);
  }
}
