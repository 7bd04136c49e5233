/*
 * Serves as the shared base of the Handles and Implements clause nodes and exposes the comma
 * tokens that separate their list items.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IHandlesOrImplementsClauseNode : IVBTreeNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode[] Comma{get;}

  }
}
