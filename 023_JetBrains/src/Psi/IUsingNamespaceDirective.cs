namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Source;
  using JetBrains.MelbeTra.Psi.Impl.PsiManagerImpl;
  using JetBrains.MelbeTra.Psi.Util;

  /// <summary>
  /// Plain namespace import form, as in using Some.Namespace;.
  /// </summary>
  public interface IUsingNamespaceDirective : IUsingDirective, IElement  {
    IReferenceName ImportedNamespace { get; }
    /// <summary>
    /// Replaces the imported name and returns the reference now held by the tree.
    /// </summary>
    IReferenceName SetImportedNamespace(IReferenceName param);
  }
}
