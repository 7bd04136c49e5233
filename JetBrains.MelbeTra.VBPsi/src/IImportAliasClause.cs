/*
 * Defines an abstract aliased import clause, which exposes the imported symbol's reference name
 * and a setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportAliasClause : IImportClause
  {
    new JetBrains.MelbeTra.VB.Psi.IReferenceName ImportedSymbol{get;}

    new JetBrains.MelbeTra.VB.Psi.IReferenceName SetImportedSymbol(JetBrains.MelbeTra.VB.Psi.IReferenceName param);
  }
}
