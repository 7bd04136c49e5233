using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Components.CustomTreeView
{
  /// <summary>
  /// Draws the text part of a tree node in place of the tree view.
  /// </summary>
  public interface INodePainter
  {
    /// <summary>
    /// Width and height the node's text needs.
    /// </summary>
    Size GetSize(TreeNode node, Graphics g);

    void Draw(TreeNode node, Graphics g, Rectangle bounds, bool selected);
  }
}
