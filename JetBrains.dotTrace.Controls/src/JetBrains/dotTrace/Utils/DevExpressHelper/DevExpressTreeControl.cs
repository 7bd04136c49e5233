using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace JetBrains.dotTrace.Utils.DevExpressHelper
{
  /// <summary>
  /// The profiler views' tree: a node opened with Ctrl held opens on down to the nodes CntrNodeFilter accepts, with
  /// Ctrl+Shift down to the nodes CntrShiftNodeFilter accepts (those are left closed). It tells NodesReloaded also when
  /// a node opens or closes, since the rows change.
  /// </summary>
  public class DevExpressTreeControl : JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeControl
  {
    public delegate bool NodeFilterPredicate(TreeListNode node);

    private NodeFilterPredicate myCntrNodeFilter;
    private NodeFilterPredicate myCntrShiftNodeFilter;
    private bool myIsExpandingTo;

    public DevExpressTreeControl()
    {
      AfterExpand += OnAfterExpand;
      AfterCollapse += delegate { RaiseNodesReloaded(); };
    }

    public NodeFilterPredicate CntrNodeFilter
    {
      get { return myCntrNodeFilter; }
      set { myCntrNodeFilter = value; }
    }

    public NodeFilterPredicate CntrShiftNodeFilter
    {
      get { return myCntrShiftNodeFilter; }
      set { myCntrShiftNodeFilter = value; }
    }

    /// <summary>
    /// Focuses the node and scrolls it into view.
    /// </summary>
    public void FocusNode(TreeListNode node)
    {
      if (node == null || node.TreeList != this)
        return;
      FocusedNode = node;
      MakeNodeVisible(node);
    }

    private void OnAfterExpand(object sender, NodeEventArgs e)
    {
      if (!myIsExpandingTo)
      {
        NodeFilterPredicate filter = null;
        if (ModifierKeys == (Keys.Control | Keys.Shift))
          filter = myCntrShiftNodeFilter;
        else if (ModifierKeys == Keys.Control)
          filter = myCntrNodeFilter;
        if (filter != null)
        {
          myIsExpandingTo = true;
          try
          {
            ExpandTo(e.Node, filter);
          }
          finally
          {
            myIsExpandingTo = false;
          }
        }
      }
      RaiseNodesReloaded();
    }

    private static void ExpandTo(TreeListNode node, NodeFilterPredicate filter)
    {
      foreach (TreeListNode child in node.Nodes)
        if (child.HasChildren && !filter(child))
        {
          child.Expanded = true;
          ExpandTo(child, filter);
        }
    }
  }
}
