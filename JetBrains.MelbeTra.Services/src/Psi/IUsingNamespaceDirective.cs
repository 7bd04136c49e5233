/*
 * Element view of a using directive that imports a namespace, with a getter and setter for the
 * imported name.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingNamespaceDirective : IUsingDirective, IElement  {
    IReferenceName ImportedNamespace { get; }
    IReferenceName SetImportedNamespace(IReferenceName param);
  }
}
