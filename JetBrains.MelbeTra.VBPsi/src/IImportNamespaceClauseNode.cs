/*
 * Defines the syntax node for an Imports clause naming a namespace, holding only its
 * reference-name node and a setter for it.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportNamespaceClauseNode : IImportClauseNode
  {
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode ImportedNamespaceNode{get;}

    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode SetImportedNamespaceNode(JetBrains.MelbeTra.VB.Psi.IReferenceNameNode param);
  }
}
