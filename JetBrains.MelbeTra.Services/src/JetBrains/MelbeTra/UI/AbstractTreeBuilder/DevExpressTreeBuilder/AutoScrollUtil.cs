using System;
using DevExpress.XtraTreeList;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTreeBuilder
{
  public delegate void AutoScrollDelegate(DevExpressTreeNode node);

  /// <summary>
  /// Takes the source view along with a tree: while AutoScrollToSource is on, each node that becomes the focused one
  /// is handed to the delegate (which shows its source); a double click hands on the focused node while
  /// ScrollOnDoubleClick is on.
  /// </summary>
  public class AutoScrollUtil
  {
    private readonly DevExpressTreeControl myTree;
    private readonly AutoScrollDelegate myScroll;
    private bool myAutoScrollToSource;
    private bool myScrollOnDoubleClick = true;

    public AutoScrollUtil(DevExpressTreeControl tree, AutoScrollDelegate scroll)
    {
      myTree = tree;
      myScroll = scroll;
      myTree.FocusedNodeChanged += OnFocusedNodeChanged;
      myTree.DoubleClick += OnDoubleClick;
    }

    public bool AutoScrollToSource
    {
      get { return myAutoScrollToSource; }
      set { myAutoScrollToSource = value; }
    }

    public bool ScrollOnDoubleClick
    {
      get { return myScrollOnDoubleClick; }
      set { myScrollOnDoubleClick = value; }
    }

    private void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      if (myAutoScrollToSource && e.Node is DevExpressTreeNode)
        myScroll((DevExpressTreeNode) e.Node);
    }

    private void OnDoubleClick(object sender, EventArgs e)
    {
      if (myScrollOnDoubleClick && myTree.FocusedNode is DevExpressTreeNode)
        myScroll((DevExpressTreeNode) myTree.FocusedNode);
    }
  }
}
