namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Declaration of a variable-like element whose type can be rewritten in place through SetType.
  /// </summary>
  public interface IVariableDeclaration : _IVariableDeclaration, IDeclaration, _IDeclaration, IElement  {
    void SetType(IType type);
  }
}
