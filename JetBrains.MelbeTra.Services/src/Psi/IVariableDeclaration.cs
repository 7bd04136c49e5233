/*
 * Declaration of a variable whose type can be assigned through SetType.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IVariableDeclaration : _IVariableDeclaration, IDeclaration, _IDeclaration, IElement  {
    void SetType(IType type);
  }
}
