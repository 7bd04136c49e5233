/*
 * Adjusts the tree speed search for the solution explorer so that a typed prefix never lands on a
 * references node. Every other node falls back to the base tree matching, using the case setting
 * given at construction.
 */
using System;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.UI.SpeedSearch;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  internal class SolutionExplorerSpeedSearchProvider : TreeSpeedSearchProvider
  {
    private readonly SolutionExplorer myExplorer;

    public SolutionExplorerSpeedSearchProvider(SolutionExplorer explorer, DevExpressTreeControl treeControl, bool caseSensitive) : base(treeControl, caseSensitive)
    {
      myExplorer = explorer;
    }

    /// <summary>
    /// Looks up the node's data through the explorer; a ReferencesNodeData item is rejected before
    /// any text is compared.
    /// </summary>
    public override bool IsMatch(object node, String prefix)
    {
      IAbstractTreeNode treeNode = (IAbstractTreeNode) node;
      if (myExplorer.ItemByNode(treeNode) is ReferencesNodeData)
      {
        return false;
      }
      return base.IsMatch(node, prefix);
    }
  }
}
