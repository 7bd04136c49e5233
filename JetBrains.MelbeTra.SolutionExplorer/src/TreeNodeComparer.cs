using System.Collections;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  /// <summary>
  /// Orders sibling tree nodes with the ChildrenComparer of their parent's node data, so each
  /// parent decides how its own children sort.
  /// </summary>
  internal class TreeNodeComparer : IComparer
  {
    private readonly SolutionExplorer myExplorer;

    public TreeNodeComparer(SolutionExplorer explorer)
    {
      myExplorer = explorer;
    }

    public int Compare(object x, object y)
    {
      IAbstractTreeNode nodeX = (IAbstractTreeNode) x;
      IAbstractTreeNode nodeY = (IAbstractTreeNode) y;

      // Both nodes must share a parent, because only the parent's data chooses the comparer.
      Logger.Assert(nodeX.Parent == nodeY.Parent);

      IComparer comparer = myExplorer.ItemByNode(nodeX.Parent).ChildrenComparer;

      // When the parent supplies no comparer, every pair is reported as equal.
      if (comparer == null)
      {
        return 0;
      }
      
      return comparer.Compare(myExplorer.ItemByNode(nodeX), myExplorer.ItemByNode(nodeY));
    }

  }
}
