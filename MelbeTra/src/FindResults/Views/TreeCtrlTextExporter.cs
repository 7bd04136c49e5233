/*
 * Renders the result tree as one string. Nodes are written depth-first, each indented by one space
 * per level and prefixed with [expanded] and/or [selected] markers. Each node's text comes from
 * its node view.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.UI;

namespace MelbeTra.FindResults.Views
{
  public class TreeCtrlTextExporter
  {
    private CustomTreeViewBuilder myCustomTreeViewBuilder;

    public TreeCtrlTextExporter(CustomTreeViewBuilder customTreeViewBuilder)
    {
      myCustomTreeViewBuilder = customTreeViewBuilder;
    }

    public string GetText()
    {
      string str = "";
      foreach (TreeNode node in myCustomTreeViewBuilder.TreeView.Nodes)
      {
        str += GetTextForNodeAndSubnodes(node, 0);
      }
      return str;
    }

    /// <summary>
    /// Example: a selected child at level 1 yields one space, then "[selected]", then its view
    /// text; its own children follow at level 2.
    /// </summary>
    private string GetTextForNodeAndSubnodes(TreeNode treeNode, int level)
    {
      string str = "";
      for (int i = 0; i < level; i++)
      {
        str += " ";
      }
      if (treeNode.IsExpanded) str += "[expanded]";
      if (treeNode.IsSelected) str += "[selected]";
      str += myCustomTreeViewBuilder.NodeViewProvider.GetNodeView(myCustomTreeViewBuilder.GetNodeObject(treeNode)).Text.Text;
      foreach (TreeNode node in treeNode.Nodes)
      {
        str += GetTextForNodeAndSubnodes(node, level+1);
      }
      return str;    
    }
  }
}
