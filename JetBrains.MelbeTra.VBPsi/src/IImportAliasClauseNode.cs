/*
 * Defines the syntax node for an alias import written as Alias = symbol. It holds the alias
 * identifier, the = token and the imported reference name, with setters for the alias and the
 * name.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImportAliasClauseNode : IImportClauseNode
  {
    new JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode Alias{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode EqSign{get;}
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode ImportedSymbolNode{get;}

    new JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode SetAlias(JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode param);
    new JetBrains.MelbeTra.VB.Psi.IReferenceNameNode SetImportedSymbolNode(JetBrains.MelbeTra.VB.Psi.IReferenceNameNode param);
  }
}
