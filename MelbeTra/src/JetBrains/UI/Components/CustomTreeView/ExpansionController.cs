using System.Windows.Forms;

namespace JetBrains.UI.Components.CustomTreeView
{
  /// <summary>
  /// While enabled, a node the user expands is expanded further down each chain of single
  /// children, so a lone child needs no click of its own.
  /// </summary>
  public class ExpansionController
  {
    private bool myIsEnabled = true;
    private bool myIsExpanding;

    public ExpansionController(TreeView treeView)
    {
      treeView.AfterExpand += new TreeViewEventHandler(OnAfterExpand);
    }

    public bool IsEnabled
    {
      get { return myIsEnabled; }
      set { myIsEnabled = value; }
    }

    private void OnAfterExpand(object sender, TreeViewEventArgs e)
    {
      if (!myIsEnabled || myIsExpanding)
        return;
      myIsExpanding = true;
      try
      {
        ExpandNode(e.Node, false);
      }
      finally
      {
        myIsExpanding = false;
      }
    }

    /// <summary>
    /// Expands the node, then every descendant (recursive), or only the nodes that are a single
    /// child of an expanded node.
    /// </summary>
    public static void ExpandNode(TreeNode node, bool recursive)
    {
      node.Expand();
      if (recursive)
      {
        foreach (TreeNode child in node.Nodes)
          ExpandNode(child, true);
      }
      else if (node.Nodes.Count == 1)
        ExpandNode(node.Nodes[0], false);
    }
  }
}
