/*
 * A tree view whose node text an INodePainter can draw. Setting a painter switches the draw mode
 * so that the base control raises DrawNode for node text only. OnDrawNode then fills the
 * background, lets the painter draw and adds the focus rectangle. MultiSelect only decides where
 * SelectedNodes reads from, and ThreeStateCheckboxes is only stored.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Components.CustomTreeView
{
  /// <summary>
  /// A tree view whose node texts are drawn by a <see cref="INodePainter"/>; with no painter it
  /// draws them as a plain tree view does.
  /// </summary>
  public class CustomTreeView : TreeView
  {
    private INodePainter myNodePainter;

    public INodePainter NodePainter
    {
      get { return myNodePainter; }
      set
      {
        myNodePainter = value;
        // OwnerDrawText leaves lines, buttons and images to the base control, and a null painter
        // returns to normal drawing; Invalidate repaints the nodes already shown.
        DrawMode = value == null ? TreeViewDrawMode.Normal : TreeViewDrawMode.OwnerDrawText;
        Invalidate();
      }
    }

    public bool DoubleBuffer
    {
      get { return DoubleBuffered; }
      set { DoubleBuffered = value; }
    }

    private bool myMultiSelect;
    /// <summary>
    /// Starts empty rather than null, so SelectedNodes returns an array in multi-select mode before
    /// anything is set.
    /// </summary>
    private TreeNode[] mySelectedNodes = new TreeNode[0];
    private bool myThreeStateCheckboxes;

    public bool MultiSelect
    {
      get { return myMultiSelect; }
      set { myMultiSelect = value; }
    }

    /// <summary>
    /// The nodes set as selected; without multi-selection, the selected node alone.
    /// </summary>
    public TreeNode[] SelectedNodes
    {
      get
      {
        // In single-select mode the stored array is ignored, and the result is rebuilt from
        // SelectedNode on each call.
        if (myMultiSelect)
          return mySelectedNodes;
        return SelectedNode == null ? new TreeNode[0] : new TreeNode[] { SelectedNode };
      }
      set
      {
        mySelectedNodes = value;
        // The first given node also becomes SelectedNode; an empty array leaves SelectedNode as it
        // was.
        if (value.Length > 0)
          SelectedNode = value[0];
      }
    }

    public bool ThreeStateCheckboxes
    {
      get { return myThreeStateCheckboxes; }
      set { myThreeStateCheckboxes = value; }
    }

    protected override void OnDrawNode(DrawTreeNodeEventArgs e)
    {
      if (myNodePainter == null || e.Node == null || e.Bounds.IsEmpty)
      {
        e.DrawDefault = true;
        base.OnDrawNode(e);
        return;
      }
      // A selected node is highlighted only while the tree has focus, or when it keeps showing its
      // selection while unfocused.
      bool selected = (e.State & TreeNodeStates.Selected) != 0 && (Focused || !HideSelection);
      Size size = myNodePainter.GetSize(e.Node, e.Graphics);
      // The fill is as wide as the painter's text plus two pixels rather than the whole row, and
      // as tall as the row.
      Rectangle bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, size.Width + 2, e.Bounds.Height);
      using (Brush brush = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
        e.Graphics.FillRectangle(brush, bounds);
      myNodePainter.Draw(e.Node, e.Graphics, bounds, selected);
      if ((e.State & TreeNodeStates.Focused) != 0)
        ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
      // Called last so DrawNode subscribers still run; DrawDefault is left false here, so no
      // default text is drawn over the painter's.
      base.OnDrawNode(e);
    }
  }
}
