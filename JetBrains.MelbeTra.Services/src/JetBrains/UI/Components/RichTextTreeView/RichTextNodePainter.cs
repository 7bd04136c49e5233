/*
 * INodePainter for CustomTreeView that keeps one rich text per tree node in a table keyed by the
 * node. GetSize and Draw both go through GetText, which falls back to the node's plain text in the
 * tree's font, so sizing and drawing agree. An entry stays until Remove is called.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.UI.Components.CustomTreeView;

namespace JetBrains.UI.Components.RichTextTreeView
{
  /// <summary>
  /// Draws each tree node as the rich text set for it; a node with no rich text is drawn as its
  /// plain text.
  /// </summary>
  public class RichTextNodePainter : INodePainter
  {
    /// <summary>
    /// Keyed by node reference; Add and the indexer overwrite an existing entry, and a missing key
    /// reads as null.
    /// </summary>
    private readonly Hashtable myTexts = new Hashtable();

    public void Add(TreeNode node, RichText.RichText text)
    {
      myTexts[node] = text;
    }

    public void Remove(TreeNode node)
    {
      myTexts.Remove(node);
    }

    public RichText.RichText this[TreeNode node]
    {
      get { return (RichText.RichText) myTexts[node]; }
      set { myTexts[node] = value; }
    }

    private RichText.RichText GetText(TreeNode node)
    {
      RichText.RichText text = this[node];
      if (text == null)
        text = new RichText.RichText(node.Text, new RichText.RichTextParameters(node.TreeView.Font));
      return text;
    }

    public Size GetSize(TreeNode node, Graphics g)
    {
      return Size.Ceiling(GetText(node).GetSize(g));
    }

    public void Draw(TreeNode node, Graphics g, Rectangle bounds, bool selected)
    {
      RichText.RichText text = GetText(node);
      if (selected)
      {
        // Cloned before recoloring so the selection colors do not stay on the stored text after
        // the node is deselected.
        text = (RichText.RichText) text.Clone();
        text.SetColors(SystemColors.HighlightText, Color.Transparent);
      }
      // The text is moved one pixel to the right, inside the two extra pixels CustomTreeView adds,
      // and centred vertically: in a 20-pixel row, a 14-pixel-high text starts 3 pixels down.
      text.Draw(g, new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - (int) text.GetSize(g).Height) / 2, bounds.Width, bounds.Height));
    }
  }
}
