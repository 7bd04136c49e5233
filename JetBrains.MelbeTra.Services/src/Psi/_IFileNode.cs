/*
 * Syntax node for a whole file, holding its namespace declaration nodes and attribute sections as
 * ordered arrays, with insertion next to an anchor and removal for each, plus a setter for the
 * using list.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IFileNode : ITypeAndNamespaceHolderNode, _ITypeAndNamespaceHolderNode, ITreeNode  {
    INamespaceDeclarationNode[] NamespaceDeclarationNodes { get; }
    IAttributeSectionNode[] Sections { get; }
    /// <summary>
    /// The using list is replaced whole here, while single directives are edited through
    /// IUsingListNode.
    /// </summary>
    IUsingListNode SetImportsList(IUsingListNode param);
    INamespaceDeclarationNode AddNamespaceDeclarationNodeBefore(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor);
    IAttributeSectionNode AddSectionBefore(IAttributeSectionNode param, IAttributeSectionNode anchor);
    INamespaceDeclarationNode AddNamespaceDeclarationNodeAfter(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor);
    IAttributeSectionNode AddSectionAfter(IAttributeSectionNode param, IAttributeSectionNode anchor);
    void RemoveNamespaceDeclarationNode(INamespaceDeclarationNode param);
    void RemoveSection(IAttributeSectionNode param);
  }
}
