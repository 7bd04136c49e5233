namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Syntax view of a constant, which can share one declaration statement with other constants.
  /// </summary>
  public interface _IConstantDeclarationNode : IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IMultipleDeclarationMemberNode, IVariableDeclarationNode, _IVariableDeclarationNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode  {
    /// <summary>
    /// AssignmentSign is the equals token between the constant's name and its value.
    /// </summary>
    ITokenNode AssignmentSign { get; }
    ITypeUsageNode TypeUsage { get; }
  }
}
