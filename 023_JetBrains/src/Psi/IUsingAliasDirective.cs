namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Alias form of a using directive; AliasName is the identifier on the left of the equals sign.
  /// </summary>
  public interface IUsingAliasDirective : _IUsingAliasDirective, IUsingDirective, IElement  {
    string AliasName { get; }
  }
}
