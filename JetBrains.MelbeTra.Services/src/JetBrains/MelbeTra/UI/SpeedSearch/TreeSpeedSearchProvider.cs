using System;
using System.Collections;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.UI.SpeedSearch
{
  /// <summary>
  /// What a speed search looks through in a tree: its visible nodes, top to bottom; a node matches when its text starts
  /// with the typed text (in the case given or in any case).
  /// </summary>
  public class TreeSpeedSearchProvider
  {
    private readonly DevExpressTreeControl myTreeControl;
    private readonly bool myCaseSensitive;

    public TreeSpeedSearchProvider(DevExpressTreeControl treeControl, bool caseSensitive)
    {
      myTreeControl = treeControl;
      myCaseSensitive = caseSensitive;
    }

    public IList GetElements()
    {
      ArrayList nodes = new ArrayList();
      TreeListNode node = myTreeControl.Nodes.Count > 0 ? myTreeControl.Nodes[0] : null;
      for (; node != null; node = node.NextVisibleNode)
        nodes.Add(node);
      return nodes;
    }

    public object SelectedElement
    {
      get { return myTreeControl.FocusedNode; }
      set { myTreeControl.FocusedNode = (TreeListNode) value; }
    }

    public virtual bool IsMatch(object node, String prefix)
    {
      DevExpressTreeNode treeNode = node as DevExpressTreeNode;
      if (treeNode == null || treeNode.RichText == null)
        return false;
      return treeNode.RichText.Text.StartsWith(prefix, myCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }
  }
}
