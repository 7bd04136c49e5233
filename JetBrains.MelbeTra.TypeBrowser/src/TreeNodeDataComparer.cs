/*
 * Orders sibling tree nodes: it looks up the data item of their shared parent and applies that
 * item's ChildrenComparer to the two children's data items.
 */
using System.Collections;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeBrowser
{
  class TreeNodeDataComparer : IComparer
  {
    private readonly AbstractTreeBuilder myBuilder;

    public TreeNodeDataComparer(AbstractTreeBuilder builder)
    {
      myBuilder = builder;
    }

    public int Compare(object x, object y)
    {
      IAbstractTreeNode node1 = (IAbstractTreeNode) x;
      IAbstractTreeNode node2 = (IAbstractTreeNode) y;

      Logger.Assert(node1.Parent == node2.Parent);

      TreeNodeData data = (TreeNodeData) myBuilder.ItemByNode(node1.Parent);

      // Missing parent data, or a parent with no comparer, makes the two nodes compare as equal.
      if (data == null)
      {
        // Something's wrong, anyway!
        return 0;
      }

      IComparer comparer = data.ChildrenComparer;

      if (comparer == null)
      {
        return 0;
      }

      return comparer.Compare(myBuilder.ItemByNode(node1), myBuilder.ItemByNode(node2));
    }
  }

}
