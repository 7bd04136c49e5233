/*
 * Defines the syntax node for one Imports directive: the keyword, its import clauses and the Comma
 * tokens that separate them.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportDirectiveNode : IVBTreeNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode[] Comma{get;}
    JetBrains.MelbeTra.VB.Psi.IImportClauseNode[] ImportClauses{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode ImportsKeyword{get;}

    /// <summary>
    /// Clauses are typed by the IImportClauseNode base. Alias and namespace clause nodes can
    /// therefore share one array and one set of anchored insert and remove methods.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IImportClauseNode AddImportClauseBefore(JetBrains.MelbeTra.VB.Psi.IImportClauseNode param, JetBrains.MelbeTra.VB.Psi.IImportClauseNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IImportClauseNode AddImportClauseAfter(JetBrains.MelbeTra.VB.Psi.IImportClauseNode param, JetBrains.MelbeTra.VB.Psi.IImportClauseNode anchor);
    new void RemoveImportClause(JetBrains.MelbeTra.VB.Psi.IImportClauseNode param);
  }
}
