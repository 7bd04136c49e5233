/*
 * Defines a Lib clause node that holds the Lib keyword and the library name token, both read-only.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILibraryClauseNode : IVBTreeNode
  {
    JetBrains.MelbeTra.Psi.ITokenNode LibKeyword{get;}
    JetBrains.MelbeTra.Psi.ITokenNode LibName{get;}

  }
}
