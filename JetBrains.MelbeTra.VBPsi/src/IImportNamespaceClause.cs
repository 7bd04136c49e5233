/*
 * Defines an abstract namespace import clause, which exposes the imported namespace's reference
 * name and a setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportNamespaceClause : IImportClause
  {
    new JetBrains.MelbeTra.VB.Psi.IReferenceName ImportedNamespace{get;}

    new JetBrains.MelbeTra.VB.Psi.IReferenceName SetImportedNamespace(JetBrains.MelbeTra.VB.Psi.IReferenceName param);
  }
}
