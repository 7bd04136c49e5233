/*
 * Defines the syntax node for a local declaration statement: a leading keyword token followed by
 * comma-separated declaration list nodes.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILocalDeclarationStatementNode : IStatementNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode[] Comma{get;}
    JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode[] DeclarationLists{get;}
    JetBrains.MelbeTra.Psi.ITokenNode Keyword{get;}

    /// <summary>
    /// Each list carries its own type and initializer, so one statement can hold several
    /// differently typed groups. Lists are inserted before or after an anchor list or removed, and
    /// Keyword has no setter.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode AddDeclarationListBefore(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param, JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode anchor);
    JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode AddDeclarationListAfter(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param, JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode anchor);
    void RemoveDeclarationList(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param);
  }
}
