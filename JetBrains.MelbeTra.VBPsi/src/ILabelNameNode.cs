/*
 * Defines a label name node that exposes its name child as a general tree node, with no setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface ILabelNameNode : IVBTreeNode
  {
    JetBrains.MelbeTra.VB.Psi.IVBTreeNode Name{get;}

  }
}
