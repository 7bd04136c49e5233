/*
 * Acts on a tree the way a user would: rows are walked in visible order through NextVisibleNode
 * and matched or printed by their rich text, and keys reach the control through reflection on
 * Control's protected handlers, after which the message queue is pumped so the tree has reacted
 * before the caller checks it.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The user's look at a tree view (its rows as text) and hand on it (opening a row, typing, pressing keys).
  /// </summary>
  internal static class TreeRows
  {
    /// <summary>
    /// The rows the tree shows, one a line, indented by their depth.
    /// </summary>
    public static string Rows(SimpleTreeControl tree)
    {
      StringBuilder rows = new StringBuilder();
      // Collapsed children are skipped; an empty tree gives "". A row at level 2 gets four spaces.
      for (TreeListNode node = tree.Nodes.Count > 0 ? tree.Nodes[0] : null; node != null; node = node.NextVisibleNode)
        rows.Append(new string(' ', 2 * node.Level)).Append(((DevExpressTreeNode) node).RichText.Text).Append('\n');
      return rows.ToString();
    }

    public static string Focused(SimpleTreeControl tree)
    {
      return tree.FocusedNode == null ? null : ((DevExpressTreeNode) tree.FocusedNode).RichText.Text;
    }

    public static TreeListNode Row(SimpleTreeControl tree, string text)
    {
      // Needs at least one top row; the first exact match wins, and a miss throws with the tree's
      // current rows.
      for (TreeListNode node = tree.Nodes[0]; node != null; node = node.NextVisibleNode)
        if (((DevExpressTreeNode) node).RichText.Text == text)
          return node;
      throw new ArgumentException(text + " not shown:\n" + Rows(tree));
    }

    public static void Expand(SimpleTreeControl tree, string text)
    {
      Row(tree, text).Expanded = true;
      Application.DoEvents();
    }

    public static void Key(Control control, Keys key)
    {
      // No window message is sent, so focus and key filters are bypassed.
      typeof (Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] {new KeyEventArgs(key)});
      Application.DoEvents();
    }

    public static void Type(Control control, string text)
    {
      foreach (char c in text)
        typeof (Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] {new KeyPressEventArgs(c)});
      Application.DoEvents();
    }
  }
}
