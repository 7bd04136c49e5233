/*
 * Defines a section node that groups Imports directive nodes together with their line-terminator
 * tokens.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportDirectivesSectionNode : IVBTreeNode
  {
    JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode[] ImportDirectives{get;}
    JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator{get;}

    /// <summary>
    /// Directives form an ordered array, edited only by inserting before or after an existing
    /// anchor directive or by removing one. No setter replaces the whole list.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode AddImportDirectiveBefore(JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode param, JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode anchor);
    JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode AddImportDirectiveAfter(JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode param, JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode anchor);
    void RemoveImportDirective(JetBrains.MelbeTra.VB.Psi.IImportDirectiveNode param);
  }
}
