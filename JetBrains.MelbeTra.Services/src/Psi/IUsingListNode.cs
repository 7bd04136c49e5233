/*
 * Syntax node holding a file's using directives as an ordered array, with insertion before or
 * after an anchor directive and removal of a directive by reference.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingListNode : ITreeNode {
    IUsingDirectiveNode[] Imports { get; }
    IUsingDirectiveNode AddImportBefore(IUsingDirectiveNode param, IUsingDirectiveNode anchor);
    IUsingDirectiveNode AddImportAfter(IUsingDirectiveNode param, IUsingDirectiveNode anchor);
    void RemoveImport(IUsingDirectiveNode param);
  }
}
