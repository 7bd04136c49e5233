using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree
{
  public delegate void TreeNodeMouseHandler(MouseButtons button, Point point, DevExpressTreeNode node);

  /// <summary>
  /// Whether a node shows a check box, and its state.
  /// </summary>
  public delegate void GetTreeNodeCheckStateHandler(DevExpressTreeNode node, out CheckState state, out bool hasCheckBox);

  /// <summary>
  /// The user toggles the check boxes of the nodes (a click on one, or Space on the selected nodes).
  /// </summary>
  public delegate void ToggleTreeNodeCheckStateHandler(ICollection nodes);

  /// <summary>
  /// A tree list a tree builder fills with DevExpressTreeNodes (the builder binds itself to it; a control shown before
  /// its first update is filled then). It starts with one column, in which each node's images and rich text are drawn
  /// (an image's tip shown while the mouse is over it); no column headers and no editing. After the builder has
  /// changed the nodes it raises NodesReloaded. A click or a
  /// double click on a node is told with the node; nodes may show check boxes (OnGetTreeNodeCheckState), which the
  /// user toggles; with CyclicScroll the arrow keys go round from the last row to the first and back.
  /// </summary>
  public class DevExpressTreeControl : TreeList, IAbstractTreeControl
  {
    private DevExpressTreeNode myRoot;
    private bool myRootNodeVisible = true;
    private AbstractTreeBuilder myTreeBuilder;
    private bool myCyclicScroll;
    private MouseButtons myPressedButton;
    private readonly Hashtable myImageBounds = new Hashtable();
    private readonly ToolTip myToolTip = new ToolTip();

    public event AbstractTreeNodeHandler NodeExpanding;
    public event TreeNodeMouseHandler NodeClick;
    public event TreeNodeMouseHandler NodeDoubleClick;
    public event GetTreeNodeCheckStateHandler OnGetTreeNodeCheckState;
    public event ToggleTreeNodeCheckStateHandler OnToggleTreeNodeCheckState;

    public DevExpressTreeControl()
    {
      TreeListColumn column = Columns.Add();
      column.VisibleIndex = 0;
      OptionsView.ShowColumns = false;
      OptionsView.ShowHorzLines = false;
      OptionsView.ShowVertLines = false;
      OptionsView.AutoWidth = true;
      OptionsBehavior.Editable = false;
    }

    /// <summary>
    /// The mouse button last pressed over the tree.
    /// </summary>
    public MouseButtons MouseButton
    {
      get { return myPressedButton; }
    }

    public IAbstractTreeNode Root
    {
      get
      {
        if (myRoot == null)
          myRoot = myRootNodeVisible ? (DevExpressTreeNode) AppendNode(null, null) : DevExpressTreeNode.CreateHiddenRoot(this);
        return myRoot;
      }
    }

    /// <summary>
    /// A change drops the nodes; the builder makes them again on its next update.
    /// </summary>
    public bool RootNodeVisible
    {
      get { return myRootNodeVisible; }
      set
      {
        if (myRootNodeVisible == value)
          return;
        myRootNodeVisible = value;
        myRoot = null;
        ClearNodes();
      }
    }

    public bool CyclicScroll
    {
      get { return myCyclicScroll; }
      set { myCyclicScroll = value; }
    }

    public AbstractTreeBuilder TreeBuilder
    {
      get { return myTreeBuilder; }
      set { myTreeBuilder = value; }
    }

    public IAbstractTreeNode AddNode(IAbstractTreeNode parent)
    {
      TreeListNode parentNode = parent == myRoot && !myRootNodeVisible ? null : (TreeListNode) parent;
      return (IAbstractTreeNode) AppendNode(null, parentNode);
    }

    /// <summary>
    /// The item is the node's Data.
    /// </summary>
    public void SetNodeItem(IAbstractTreeNode node, object item)
    {
      ((TreeListNode) node).Data = item;
    }

    public void RemoveNode(IAbstractTreeNode node)
    {
      myImageBounds.Remove(node);
      DeleteNode((TreeListNode) node);
    }

    public void SetNodeIndex(IAbstractTreeNode node, int index)
    {
      SetNodeIndex((TreeListNode) node, index);
    }

    public void SetHasChildren(IAbstractTreeNode node, bool hasChildren)
    {
      ((TreeListNode) node).HasChildren = hasChildren;
    }

    public void SortChildren(IAbstractTreeNode parent, IComparer comparer)
    {
      ArrayList children = new ArrayList(parent.Children);
      children.Sort(comparer);
      for (int i = 0; i < children.Count; i++)
        SetNodeIndex((TreeListNode) children[i], i);
    }

    void IAbstractTreeControl.EndUpdate()
    {
      EndUpdate();
      FitTreeColumn();
      RaiseNodesReloaded();
    }

    /// <summary>
    /// Without AutoWidth the first column is as wide as its widest open row (indent, images and text), which the
    /// horizontal scroll bar then reaches.
    /// </summary>
    private void FitTreeColumn()
    {
      if (OptionsView.AutoWidth || Columns.Count == 0)
        return;
      int width = 0;
      using (Bitmap bitmap = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bitmap))
        foreach (TreeListNode node in Nodes)
          width = System.Math.Max(width, RowWidth(g, node));
      Columns[0].Width = width;
    }

    private int RowWidth(Graphics g, TreeListNode node)
    {
      int width = (node.Level + (OptionsView.ShowRoot ? 1 : 0)) * ViewInfo.LevelWidth + 16;
      DevExpressTreeNode presentable = node as DevExpressTreeNode;
      if (presentable != null)
      {
        foreach (Image image in presentable.Images)
          if (image != null)
            width += image.Width + 2;
        foreach (Image image in presentable.RightImages)
          if (image != null)
            width += image.Width + 2;
        if (presentable.RichText != null)
          width += (int) System.Math.Ceiling(presentable.RichText.GetSize(g).Width);
      }
      if (node.Expanded)
        foreach (TreeListNode child in node.Nodes)
          width = System.Math.Max(width, RowWidth(g, child));
      return width;
    }

    /// <summary>
    /// The node at a point of the client area, or null.
    /// </summary>
    public IAbstractTreeNode GetNodeByCoords(Point point)
    {
      return CalcHitInfo(point).Node as IAbstractTreeNode;
    }

    /// <summary>
    /// A control shown before its builder has filled it gets its nodes now.
    /// </summary>
    protected override void OnHandleCreated(System.EventArgs e)
    {
      base.OnHandleCreated(e);
      if (myTreeBuilder != null && myTreeBuilder.ItemByNode(Root) == null)
        myTreeBuilder.UpdateAll();
    }

    private const int CHECK_BOX_SIZE = 13;

    private static Rectangle CheckBoxBounds(Rectangle cell)
    {
      return new Rectangle(cell.X + 1, cell.Y + (cell.Height - CHECK_BOX_SIZE) / 2, CHECK_BOX_SIZE, CHECK_BOX_SIZE);
    }

    private bool HasCheckBox(DevExpressTreeNode node, out CheckState state)
    {
      bool hasCheckBox = false;
      state = CheckState.Unchecked;
      if (OnGetTreeNodeCheckState != null)
        OnGetTreeNodeCheckState(node, out state, out hasCheckBox);
      return hasCheckBox;
    }

    private void ToggleCheckBoxes(ICollection nodes)
    {
      if (OnToggleTreeNodeCheckState != null && nodes.Count > 0)
        OnToggleTreeNodeCheckState(nodes);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      myPressedButton = e.Button;
      DevExpressTreeNode node = CalcHitInfo(new Point(e.X, e.Y)).Node as DevExpressTreeNode;
      CheckState state;
      RowInfo row = node == null ? null : ViewInfo.RowsInfo[node];
      if (e.Button == MouseButtons.Left && row != null && row.Cells.Count > 0 && HasCheckBox(node, out state)
          && CheckBoxBounds(((CellInfo) row.Cells[0]).Bounds).Contains(e.X, e.Y))
      {
        ToggleCheckBoxes(new object[] {node});
        return;
      }
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      DevExpressTreeNode node = CalcHitInfo(new Point(e.X, e.Y)).Node as DevExpressTreeNode;
      if (node != null && NodeClick != null)
        NodeClick(e.Button, new Point(e.X, e.Y), node);
    }

    protected override void OnDoubleClick(System.EventArgs e)
    {
      base.OnDoubleClick(e);
      Point point = PointToClient(MousePosition);
      DevExpressTreeNode node = CalcHitInfo(point).Node as DevExpressTreeNode;
      if (node != null && NodeDoubleClick != null)
        NodeDoubleClick(myPressedButton, point, node);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Space && OnToggleTreeNodeCheckState != null)
      {
        ArrayList nodes = new ArrayList();
        foreach (TreeListNode node in Selection)
          nodes.Add(node);
        if (nodes.Count == 0 && FocusedNode != null)
          nodes.Add(FocusedNode);
        ToggleCheckBoxes(nodes);
        e.Handled = true;
        return;
      }
      if (myCyclicScroll && FocusedNode != null && e.Modifiers == Keys.None)
      {
        if (e.KeyCode == Keys.Down && FocusedNode.NextVisibleNode == null)
        {
          MoveFirst();
          e.Handled = true;
          return;
        }
        if (e.KeyCode == Keys.Up && FocusedNode.PrevVisibleNode == null)
        {
          MoveLastVisible();
          e.Handled = true;
          return;
        }
      }
      base.OnKeyDown(e);
    }

    protected override TreeListNode CreateNode(int nodeID, TreeListNodes owner)
    {
      return new DevExpressTreeNode(nodeID, owner);
    }

    protected override void OnAfterChangeExpanded(TreeListNode node, int prevIndex)
    {
      base.OnAfterChangeExpanded(node, prevIndex);
      FitTreeColumn();
    }

    protected override bool OnBeforeChangeExpanded(TreeListNode node, bool newVal)
    {
      if (newVal && NodeExpanding != null)
        NodeExpanding((IAbstractTreeNode) node);
      return base.OnBeforeChangeExpanded(node, newVal);
    }

    /// <summary>
    /// Draws a node's images and rich text in the first column, where no handler has drawn the cell.
    /// </summary>
    protected override void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e)
    {
      DevExpressTreeNode node = e.Node as DevExpressTreeNode;
      if (node != null && !node.RowBackColor.IsEmpty && !node.Selected && node != FocusedNode)
        e.Appearance.BackColor = node.RowBackColor;
      base.RaiseCustomDrawNodeCell(e);
      if (e.Handled || node == null || e.Column.VisibleIndex != 0)
        return;
      Rectangle bounds = e.Bounds;
      e.Graphics.FillRectangle(new SolidBrush(e.Appearance.BackColor), bounds);
      int x = bounds.X + 1;
      CheckState state;
      if (HasCheckBox(node, out state))
      {
        ControlPaint.DrawCheckBox(e.Graphics, CheckBoxBounds(bounds), state == CheckState.Checked ? ButtonState.Checked : state == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal);
        x += CHECK_BOX_SIZE + 3;
      }
      ArrayList imageBounds = new ArrayList();
      DrawImages(e.Graphics, node.Images, bounds, ref x, imageBounds);
      if (node.RichText != null)
      {
        int textHeight = node.RichText.Font.Height;
        node.RichText.Draw(e.Graphics, new Rectangle(x, bounds.Y + (bounds.Height - textHeight) / 2, bounds.Right - x, textHeight));
        x += (int) System.Math.Ceiling(node.RichText.GetSize(e.Graphics).Width) + 2;
      }
      DrawImages(e.Graphics, node.RightImages, bounds, ref x, imageBounds);
      myImageBounds[node] = imageBounds;
      e.Handled = true;
    }

    private static void DrawImages(Graphics g, ICollection images, Rectangle bounds, ref int x, ArrayList imageBounds)
    {
      foreach (Image image in images)
      {
        if (image == null)
          continue;
        Rectangle rectangle = new Rectangle(x, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
        g.DrawImage(image, rectangle);
        imageBounds.Add(new DictionaryEntry(rectangle, image));
        x += image.Width + 2;
      }
    }

    /// <summary>
    /// The tip of the image under the mouse, as last drawn.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      DevExpressTreeNode node = GetNodeByCoords(e.Location) as DevExpressTreeNode;
      string tip = null;
      if (node != null && myImageBounds.ContainsKey(node))
        foreach (DictionaryEntry entry in (ArrayList) myImageBounds[node])
          if (((Rectangle) entry.Key).Contains(e.Location))
            tip = node.GetToolTip((Image) entry.Value);
      if (tip != myToolTip.GetToolTip(this))
        myToolTip.SetToolTip(this, tip);
    }
  }

  /// <summary>
  /// The name the newer dialogs (JetBrains.MelbeTra.ContextActions's ImplementAbstractMemberPanel) give the tree with check boxes.
  /// </summary>
  public class TreeControlWithCheckBoxes : DevExpressTreeControl
  {
  }
}
