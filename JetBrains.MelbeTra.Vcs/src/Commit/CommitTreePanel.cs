/*
 * Shows a commit as two side-by-side DevExpress trees built from the same CommitModel, with a
 * color legend docked along the bottom. The left tree shows the repository side and has a
 * status-color gutter column. The right tree shows the local side and has a column of per-node
 * inline action buttons. The shared myInProgress flag keeps the views mirrored: scrolling,
 * expanding, collapsing or selecting in one tree is replayed on the other, and the flag stops that
 * replay from echoing back. SetModel creates the tree builders and wires the sync handlers, so it
 * must run before UpdateAll, and callers hear about focus, selection, inline actions and
 * right-click menus through events carrying CommitNode items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Vcs.CommonUI;
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.Vcs.Commit
{
  /// <summary>
  /// Panel holding the two trees and the legend. The tree panels are not docked; OnTreePanelResize
  /// places them by hand around the gutter width.
  /// </summary>
  internal class CommitTreePanel : Panel
  {
    private Panel panelRepository;
    private Panel panelLocal;
    private Label labelRepository;
    private Label labelLocal;
    private SimpleTreeControl treeListRepository;
    private SimpleTreeControl treeListLocal;
    /// <summary>
    /// Builders map between CommitNode items and tree nodes, one per tree. They stay null until
    /// SetModel runs, and ItemByNode and NodeByItem depend on them.
    /// </summary>
    private AbstractTreeBuilder myRepositoryTreeBuilder;
    private AbstractTreeBuilder myLocalTreeBuilder;
    private Legend panelLegend;
    private Panel panelTrees;      
    /// <summary>
    /// Column index 1 of the repository tree. Its width also sets the gap between the two panels in
    /// OnTreePanelResize.
    /// </summary>
    private TreeListColumn myGutterColumn;
    /// <summary>
    /// Column index 1 of the local tree, where OnGetCustomLocalNodeCellEdit puts each node's button
    /// editor.
    /// </summary>
    private TreeListColumn myInlineActionColumn;

    public event FocusedNodeChangedHandler FocusedNodeChanged;
    public event SelectionChangedHandler SelectionChanged;
    public event InlineActionHandler InlineAction;
    public event PopupMenuHandler PopupMenu;
    
    private CommitModel myModel = null;

    /// <summary>
    /// Re-entrancy guard shared by all sync handlers and by the rebuild code. While it is true,
    /// mirroring handlers return at once, so a change applied to the other tree is not copied back.
    /// </summary>
    private bool myInProgress = false;

    /// <summary>
    /// Caches one button editor per CommitNode so the editor is not rebuilt on every cell request.
    /// UpdateAll clears it so editors are made again for rebuilt items.
    /// </summary>
    private System.Collections.Hashtable myNodeToRepositoryEditor = new Hashtable();

    private System.ComponentModel.Container components = null;

    public CommitTreePanel()
    {
      InitializeComponent();

      // The legend takes its colors from the same VcsStatusPresentationManager lookup that the
      // gutter uses, so swatches match the status boxes drawn in OnCustomDrawRepositoryNodeCell.
      panelLegend.AddItem (VcsStatusPresentationManager.Instance.StatusColor(VcsItemStatus.ADDED), "Added");
      panelLegend.AddItem (VcsStatusPresentationManager.Instance.StatusColor(VcsItemStatus.DELETED), "Deleted");
      panelLegend.AddItem (VcsStatusPresentationManager.Instance.StatusColor(VcsItemStatus.CONFLICT), "Conflict");
      panelLegend.AddItem (VcsStatusPresentationManager.Instance.StatusColor(VcsItemStatus.MODIFIED), "Modified");
      panelLegend.AddItem (VcsStatusPresentationManager.Instance.StatusColor(VcsItemStatus.UNKNOWN), "Unknown");

      treeListRepository = new SimpleTreeControl();
      treeListRepository.RootNodeVisible = true;
      treeListRepository.FullRowSelect = true;
      treeListRepository.ViewOptions = (ViewOptionsFlags) 2566;
      treeListRepository.BehaviorOptions |= BehaviorOptionsFlags.DragRows;
      treeListRepository.VertScrollVisibility = ScrollVisibility.Auto;
      treeListRepository.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      treeListRepository.Dock = DockStyle.Fill;      
      treeListRepository.Styles["Empty"].BackColor = Color.White;
      treeListRepository.Styles["Empty"].Options |= StyleOptions.StyleEnabled | StyleOptions.UseBackColor;
      treeListRepository.Styles["Row"].BackColor = Color.White;
      treeListRepository.Styles["Row"].Options |= StyleOptions.StyleEnabled | StyleOptions.UseBackColor;      
      // Gives the unfocused-selection style the look of the focused one. The mirrored selection in
      // the tree without focus is then highlighted like the selection being made.
      treeListRepository.Styles.AddReplace ("HideSelectionRow", treeListRepository.Styles["SelectedRow"]);

      // The label is removed and added again after the tree so that it docks first and keeps the
      // top strip. The Fill-docked tree then takes only the space below it.
      panelRepository.Controls.Remove (labelRepository);
      panelRepository.Controls.Add (treeListRepository);
      panelRepository.Controls.Add (labelRepository);
      treeListRepository.CustomDrawNodeCell += OnCustomDrawRepositoryNodeCell;
      treeListRepository.CustomDrawEmptyArea += OnCustomDrawRepositoryEmptyArea;      
      treeListRepository.NodeClick += OnTreeNodeClick;

      // Add gutter column
      myGutterColumn = new TreeListColumn();
      myGutterColumn.Options = ColumnOptions.CanFocus | ColumnOptions.CanFilter;
      // Places the gutter after the default tree column. Drawing code finds it by AbsoluteIndex 1
      // and Columns[1].
      myGutterColumn.VisibleIndex = 1;
      myGutterColumn.Width = 50;
      treeListRepository.Columns.AddRange (new TreeListColumn[] {myGutterColumn});


      treeListLocal = new SimpleTreeControl();
      treeListLocal.RootNodeVisible = true;
      treeListLocal.FullRowSelect = true;
      treeListLocal.ViewOptions = (ViewOptionsFlags) 2566;
      treeListLocal.BehaviorOptions |= BehaviorOptionsFlags.StopAtColumn | BehaviorOptionsFlags.DragRows;      
      treeListLocal.VertScrollVisibility = ScrollVisibility.Always;
      treeListLocal.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      // Expand buttons are shown on every local node so its rows keep the same indentation as the
      // repository tree.
      treeListLocal.ShowButtonMode = ShowButtonModeEnum.ShowAlways;     // show always to line up with the repository tree
      treeListLocal.Dock = DockStyle.Fill;
      treeListLocal.Styles["Empty"].BackColor = Color.White;
      treeListLocal.Styles["Empty"].Options |= StyleOptions.StyleEnabled | StyleOptions.UseBackColor;
      treeListLocal.Styles["Row"].BackColor = Color.White;
      treeListLocal.Styles["Row"].Options |= StyleOptions.StyleEnabled | StyleOptions.UseBackColor;
      treeListLocal.Styles.AddReplace ("HideSelectionRow", treeListLocal.Styles["SelectedRow"]);

      panelLocal.Controls.Remove (labelLocal);
      panelLocal.Controls.Add (treeListLocal);
      panelLocal.Controls.Add (labelLocal);

      // Gives the local tree its per-row button editors. ShowingEditor blocks editing in the first
      // column, so only the action column opens an editor.
      treeListLocal.GetCustomNodeCellEdit += OnGetCustomLocalNodeCellEdit;
      treeListLocal.ShowingEditor += OnShowingLocalEditor ;
      treeListLocal.NodeClick += OnTreeNodeClick;

      // Add explicit column for the inline action property
      myInlineActionColumn = new TreeListColumn();
      myInlineActionColumn.Options = ColumnOptions.CanFilter | ColumnOptions.ShowInCustomizationForm;
      myInlineActionColumn.VisibleIndex = 1;
      myInlineActionColumn.Width = 38;
      treeListLocal.Columns.AddRange (new TreeListColumn[] {myInlineActionColumn});
    }

    /// <summary>
    /// Builds both trees from one model: Presenter(false) feeds the repository tree and
    /// Presenter(true) feeds the local one. The sync handlers are attached only here, after both
    /// builders exist, because each handler resolves nodes through them.
    /// </summary>
    public void SetModel (CommitModel model)
    {
      // Set before building so that any change events raised while the trees fill are ignored by
      // the mirroring handlers.
      myInProgress = true;  // in case there are any change notifications.
      myModel = model;
      myRepositoryTreeBuilder = new AbstractTreeBuilder (treeListRepository, myModel, new CommitNode.Presenter (false), true);
      myLocalTreeBuilder = new AbstractTreeBuilder (treeListLocal, myModel, new CommitNode.Presenter (true), true);
     
      treeListRepository.AfterCollapse += OnAfterCollapse;
      treeListRepository.AfterExpand += OnAfterExpand;
      treeListRepository.TopVisibleNodeIndexChanged += OnRepositoryTopVisibleNodeIndexChanged;
      treeListRepository.SelectionChanged += OnRepositorySelectionChanged;
      treeListRepository.FocusedNodeChanged += OnFocusedNodeChanged;
      treeListLocal.AfterCollapse += OnAfterCollapse;
      treeListLocal.AfterExpand += OnAfterExpand;

      treeListLocal.TopVisibleNodeIndexChanged += OnLocalTopVisibleNodeIndexChanged;
      treeListLocal.SelectionChanged += OnLocalSelectionChanged;
      treeListLocal.FocusedNodeChanged += OnFocusedNodeChanged;
      myRepositoryTreeBuilder.UpdateAll();
      myLocalTreeBuilder.UpdateAll();

      myInProgress = false;           // done with initial events
    }

    /// <summary>
    /// Rebuilds both trees inside BeginUpdate/EndUpdate so the rebuild and the realignment below
    /// repaint once.
    /// </summary>
    public void UpdateAll()
    {
      treeListRepository.BeginUpdate();
      treeListLocal.BeginUpdate();
      
      myInProgress = true;
      // Cached editors belong to the old items, so they are dropped before the builders refresh.
      myNodeToRepositoryEditor.Clear();
      myRepositoryTreeBuilder.UpdateAll ();
      myLocalTreeBuilder.UpdateAll ();
      myInProgress = false;
      
      // Try and line up the two views
      int index = Math.Min (treeListRepository.TopVisibleNodeIndex, treeListLocal.TopVisibleNodeIndex);
      treeListRepository.TopVisibleNodeIndex = index;
      treeListLocal.TopVisibleNodeIndex = index;

      // Update the selection
      OnRepositorySelectionChanged (this, EventArgs.Empty);

      treeListRepository.EndUpdate();
      treeListLocal.EndUpdate();
    }

    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose (disposing);
    }

    private void InitializeComponent()
    {
      this.panelLocal = new System.Windows.Forms.Panel();
      this.labelLocal = new System.Windows.Forms.Label();
      this.panelRepository = new System.Windows.Forms.Panel();
      this.labelRepository = new System.Windows.Forms.Label();
      this.panelLegend = new Legend();
      this.panelTrees = new System.Windows.Forms.Panel();
      this.panelLocal.SuspendLayout();
      this.panelRepository.SuspendLayout();
      this.panelTrees.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelLocal
      // 
      this.panelLocal.Controls.Add(this.labelLocal);
      this.panelLocal.Location = new System.Drawing.Point(320, 8);
      this.panelLocal.Name = "panelLocal";
      this.panelLocal.Size = new System.Drawing.Size(304, 232);
      this.panelLocal.TabIndex = 2;
      // 
      // labelLocal
      // 
      this.labelLocal.Dock = System.Windows.Forms.DockStyle.Top;
      this.labelLocal.Location = new System.Drawing.Point(0, 0);
      this.labelLocal.Name = "labelLocal";
      this.labelLocal.Size = new System.Drawing.Size(304, 23);
      this.labelLocal.TabIndex = 0;
      this.labelLocal.Text = "Local:";
      this.labelLocal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelRepository
      // 
      this.panelRepository.Controls.Add (this.labelRepository);
      this.panelRepository.Location = new System.Drawing.Point(8, 8);
      this.panelRepository.Name = "panelRepository";
      this.panelRepository.Size = new System.Drawing.Size(288, 232);
      this.panelRepository.TabIndex = 1;
      // 
      // labelRepository
      // 
      this.labelRepository.Dock = System.Windows.Forms.DockStyle.Top;
      this.labelRepository.Location = new System.Drawing.Point(0, 0);
      this.labelRepository.Name = "labelRepository";
      this.labelRepository.Size = new System.Drawing.Size(288, 23);
      this.labelRepository.TabIndex = 1;
      this.labelRepository.Text = "Repository:";
      this.labelRepository.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelLegend
      // 

      this.panelLegend.Dock = DockStyle.Bottom;
      this.panelLegend.Location = new System.Drawing.Point(0, 256);
      this.panelLegend.Name = "panelLegend";
      this.panelLegend.Size = new System.Drawing.Size(640, 30);
      this.panelLegend.TabIndex = 3;
      // 
      // panelTrees
      // 
      this.panelTrees.Controls.Add(this.panelLocal);
      this.panelTrees.Controls.Add(this.panelRepository);
      this.panelTrees.Dock = DockStyle.Fill;      
      this.panelTrees.Location = new System.Drawing.Point(0, 0);
      this.panelTrees.Name = "panelTrees";
      this.panelTrees.Size = new System.Drawing.Size(640, 304);
      this.panelTrees.TabIndex = 4;
      this.panelTrees.Resize += OnTreePanelResize;
      // 
      // CommitTreePanel
      // 
      this.Controls.Add (this.panelTrees);
      this.Controls.Add (this.panelLegend);
      this.Name = "CommitTreePanel";
      this.Size = new System.Drawing.Size(640, 304);
      this.BorderStyle = BorderStyle.FixedSingle;
      this.panelLocal.ResumeLayout(false);
      this.panelRepository.ResumeLayout(false);
      this.panelTrees.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Resolves a node to its CommitNode through the builder of the tree that owns the node. A null
    /// node gives null.
    /// </summary>
    private CommitNode ItemByNode (TreeListNode node)
    {
      if (node == null)
        return null;

      AbstractTreeBuilder builder = null;
      if (node.TreeList == treeListLocal)
          builder = myLocalTreeBuilder;
      else if (node.TreeList == treeListRepository)
          builder = myRepositoryTreeBuilder;
 
      return (CommitNode)builder.ItemByNode ((IAbstractTreeNode) node);
    }

    /// <summary>
    /// Depth-first search that checks each node before its children and returns the first node
    /// whose item Equals goldItem, or null if none matches. Its cost is linear in the tree size and
    /// it runs once per mirrored node.
    /// </summary>
    private TreeListNode NodeByItemInternal (AbstractTreeBuilder builder, TreeListNodes nodes, CommitNode goldItem)
    {
      foreach (TreeListNode node in nodes)
      {
        CommitNode item = (CommitNode)builder.ItemByNode ((IAbstractTreeNode) node);
        if (item != null && item.Equals (goldItem))
          return node;

        TreeListNode result = NodeByItemInternal (builder, node.Nodes, goldItem);
        if (result != null)
          return result;
      }

      return null;
    }
        
    private TreeListNode NodeByItem (TreeList treeList, CommitNode item)
    {
      // Any tree other than the local one is searched with the repository builder.
      return NodeByItemInternal (treeList == treeListLocal ? myLocalTreeBuilder : myRepositoryTreeBuilder, treeList.Nodes, item);
    }

    /// <summary>
    /// Both trees feed this handler, so FocusedNodeChanged fires for focus moves in either view,
    /// with the node turned into its item.
    /// </summary>
    private void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      CommitNode node = ItemByNode(e.Node);
      
      if (FocusedNodeChanged != null) {
        FocusedNodeChanged (node);
      }
    }

    /// <summary>
    /// Copies the local scroll position to the repository tree. The flag keeps the repository's own
    /// TopVisibleNodeIndexChanged from copying it back.
    /// </summary>
    private void OnLocalTopVisibleNodeIndexChanged(object sender, EventArgs e)
    {
      if (myInProgress) return;

      myInProgress = true;
      treeListRepository.TopVisibleNodeIndex = treeListLocal.TopVisibleNodeIndex;      
      myInProgress = false;
    }

    private void OnRepositoryTopVisibleNodeIndexChanged(object sender, EventArgs e)
    {
      if (myInProgress) return;
      
      myInProgress = true;
      treeListLocal.TopVisibleNodeIndex = treeListRepository.TopVisibleNodeIndex;      
      myInProgress = false;
    }

    /// <summary>
    /// Expands the same item in the other tree. Both trees come from one model, so the counterpart
    /// is found by item equality and not by position.
    /// </summary>
    private void OnAfterExpand(object sender, NodeEventArgs e)
    {
      if (myInProgress) return;

      myInProgress = true;     
      TreeList other = (e.Node.TreeList == treeListLocal ? treeListRepository : treeListLocal);
      TreeListNode otherNode = NodeByItem(other, ItemByNode (e.Node));
      otherNode.Expanded = true;
      myInProgress = false;
    }

    /// <summary>
    /// Mirror of OnAfterExpand for collapsing. The guard stops the other tree's AfterCollapse from
    /// firing back.
    /// </summary>
    private void OnAfterCollapse(object sender, NodeEventArgs e)
    {
      if (myInProgress) return;

      myInProgress = true;     
      TreeList other = (e.Node.TreeList == treeListLocal ? treeListRepository : treeListLocal);
      TreeListNode otherNode = NodeByItem(other, ItemByNode (e.Node));
         otherNode.Expanded = false;
      myInProgress = false;
    }
    
    /// <summary>
    /// Rebuilds the local selection from the repository selection, item by item. Both trees are
    /// then refreshed so that highlights and the custom-drawn gutter repaint, and consumers are
    /// told while the guard is still set.
    /// </summary>
    private void OnRepositorySelectionChanged(object sender, EventArgs e)
    {
      if (myInProgress) return;

      myInProgress = true;
      treeListLocal.Selection.Clear();
      foreach (TreeListNode node in treeListRepository.Selection)
      {
        CommitNode item = ItemByNode(node);                        // node as from repository tree
        TreeListNode localNode = NodeByItem (treeListLocal, item); // switch
        treeListLocal.Selection.Add (localNode);                   // add to other tree's selection.
      }
      treeListRepository.Refresh();
      treeListLocal.Refresh();
      if (SelectionChanged != null)
        SelectionChanged();
      myInProgress = false;
    }

    /// <summary>
    /// Same as OnRepositorySelectionChanged with the trees swapped: the local selection drives the
    /// repository tree.
    /// </summary>
    private void OnLocalSelectionChanged(object sender, EventArgs e)
    {
      if (myInProgress) return;

      myInProgress = true;
      treeListRepository.Selection.Clear();
      foreach (TreeListNode node in treeListLocal.Selection)
      {
        CommitNode item = ItemByNode(node);
        TreeListNode localNode = NodeByItem (treeListRepository, item);
        treeListRepository.Selection.Add(localNode);
      }
      treeListRepository.Refresh();
      treeListLocal.Refresh();
      if (SelectionChanged != null)
        SelectionChanged();
      myInProgress = false;
    }

    /// <summary>
    /// Paints the area below the last row white and carries the gutter strip down through it, so
    /// the strip looks continuous.
    /// </summary>
    private void OnCustomDrawRepositoryEmptyArea(object sender, CustomDrawEmptyAreaEventArgs e)
    {
      using ( Brush b = new SolidBrush(Color.White))
      {
        e.Graphics.FillRectangle(b, e.Bounds);
      }
      
      Rectangle columnBounds = treeListRepository.ViewInfo.ColumnsInfo[treeListRepository.Columns[1]].Bounds;
      // The strip sits 7 px inside each edge of the gutter column. With the 50 px width it is 36
      // px wide.
      Rectangle gutterBounds = new Rectangle (columnBounds.Left + 7, e.Bounds.Top, columnBounds.Width - 14, e.Bounds.Height);        

      e.Graphics.FillRectangle (SystemBrushes.Control, gutterBounds);
      e.Graphics.DrawLine (SystemPens.ControlDark, gutterBounds.Left, gutterBounds.Top, gutterBounds.Left, gutterBounds.Bottom);
      e.Graphics.DrawLine (SystemPens.ControlDark, gutterBounds.Right, gutterBounds.Top, gutterBounds.Right, gutterBounds.Bottom);         
      e.Handled = true;
    }
    
    /// <summary>
    /// Draws only the repository gutter cell. It fills the row background and the gray strip, and
    /// for an item with a status it adds a colored box with a raised bevel and white arrowheads at
    /// both cell edges.
    /// </summary>
    private void OnCustomDrawRepositoryNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
      if (e.Column.AbsoluteIndex != 1 || e.Node.TreeList != treeListRepository)
        return;
      
      RowInfo rowInfo = treeListRepository.ViewInfo.RowsInfo[e.Node];
      using (Brush b = new SolidBrush (rowInfo.Appearance.BackColor))
      {
        e.Graphics.FillRectangle (b, e.Bounds);
      }
      
      Rectangle gutterBounds = new Rectangle (e.Bounds.Left + 7, e.Bounds.Top, e.Bounds.Width - 14, e.Bounds.Height);

      e.Graphics.FillRectangle (SystemBrushes.Control, gutterBounds);
      e.Graphics.DrawLine (SystemPens.ControlDark, gutterBounds.Left, gutterBounds.Top, gutterBounds.Left, gutterBounds.Bottom);
      e.Graphics.DrawLine (SystemPens.ControlDark, gutterBounds.Right, gutterBounds.Top, gutterBounds.Right, gutterBounds.Bottom);         
      
      CommitNode item = ItemByNode(e.Node);
      // Rows without an item or status keep the empty strip. Setting Handled stops default cell
      // drawing.
      if (item == null || item.HasStatus == false)
      {
        e.Handled = true;
        return;
      }

      Color color = VcsStatusPresentationManager.Instance.StatusColor (item.Status);
      // The box is inset 2 px across and 4 px down. With a 36 px strip and a 20 px row it is 32 by
      // 12.
      Rectangle rect = new Rectangle(gutterBounds.Left+2, gutterBounds.Top+4, gutterBounds.Width-4, gutterBounds.Height-8);        
      using (SolidBrush brush = new SolidBrush (color))
      {
        e.Graphics.FillRectangle (brush, rect);
      }
      // Light pen on the top and left edges and dark pen on the bottom and right edges give the
      // box a raised look.
      Pen pen = SystemPens.ControlLightLight;
      e.Graphics.DrawLine (pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
      e.Graphics.DrawLine (pen, rect.Left, rect.Top, rect.Right, rect.Top);
      pen = SystemPens.ControlDark;
      e.Graphics.DrawLine (pen, rect.Left+1, rect.Bottom, rect.Right, rect.Bottom);
      e.Graphics.DrawLine (pen, rect.Right, rect.Top+1, rect.Right, rect.Bottom);

      using (Brush fillBrush = new SolidBrush (Color.White))
      {
        Pen linePen = SystemPens.ControlDark;

        // Left triangle: its tip is 1 px inside the cell edge at mid-height, and its base is 4 px
        // inward and 8 px tall. The right triangle mirrors it.
        Point startPoint = new Point (e.Bounds.Left+1, e.Bounds.Top+e.Bounds.Height/2);
        Point[] pointsLeft = {startPoint, new Point(startPoint.X+4, startPoint.Y-4), new Point(startPoint.X+4, startPoint.Y+4)};
        e.Graphics.FillPolygon (fillBrush, pointsLeft);
        e.Graphics.DrawPolygon (linePen, pointsLeft);

        startPoint = new Point (e.Bounds.Right-1, e.Bounds.Top+e.Bounds.Height/2);
        Point[] pointsRight = {startPoint, new Point(startPoint.X-4, startPoint.Y-4), new Point(startPoint.X-4, startPoint.Y+4)};
        e.Graphics.FillPolygon (fillBrush, pointsRight);
        e.Graphics.DrawPolygon (linePen, pointsRight);
      }
      
      e.Handled = true;
    }

    /// <summary>
    /// Only column 1 of rows whose item has at least one inline action gets an editor. Every other
    /// cell gets null and the default display.
    /// </summary>
    private void OnGetCustomLocalNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
    {
      if (e.Column.AbsoluteIndex != 1)
      {
        e.RepositoryItem = null;
        return;
      }
      
      CommitNode item =(CommitNode)myLocalTreeBuilder.ItemByNode((IAbstractTreeNode) e.Node);
      if (item == null || item.InlineActions == null || item.InlineActions.Length == 0)
      {
        e.RepositoryItem = null;
        return;        
      }

      // Builds the editor once per item, with one glyph button per action in array order, then
      // reuses it from the cache.
      if (myNodeToRepositoryEditor.ContainsKey (item) == false)
      {
        ArrayList buttons = new ArrayList();
        foreach (CommitTargetActionDescription description in item.InlineActions)
        {
          EditorButton button = new EditorButton (ButtonPredefines.Glyph, "", -1, true, true, true,
            HorzAlignment.Center, description.Image, KeyShortcut.Empty,
            new ViewStyle("EditorButtonStyle", null, Control.DefaultFont, "", StyleOptions.StyleEnabled | StyleOptions.UseImage, false, false, false, HorzAlignment.Default, VertAlignment.Center, description.Image, Color.Transparent, SystemColors.ControlText),
            description.Label);
          // The description rides on the button so the click handler knows which action was
          // pressed.
          button.Tag = description;
          buttons.Add (button);
        }

        RepositoryItemButtonEdit repository = new RepositoryItemButtonEdit();
        repository.BeginInit();
        repository.AutoHeight = false;
        repository.AllowFocused = false;
        // Hiding the text part and disabling focus leave a strip of flat buttons with no editable
        // text.
        repository.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
        repository.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        repository.Buttons.AddRange((EditorButton[])buttons.ToArray(typeof(EditorButton)));
        repository.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
        repository.ButtonClick += OnInlineActionButtonClick;
        repository.EndInit();

        myNodeToRepositoryEditor[item] = repository;
      }
      
      e.RepositoryItem = (RepositoryItemButtonEdit) myNodeToRepositoryEditor[item];
    }

    private void OnShowingLocalEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Stops editing in the first column so that only the action column can show an editor.
      if (treeListLocal.FocusedColumn.AbsoluteIndex == 0)
          e.Cancel = true;
    }

    private void OnInlineActionButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      CommitTargetActionDescription description = (CommitTargetActionDescription) e.Button.Tag;
      // The row is taken from the local tree's focused node, not from the editor. The action
      // applies to the focused item.
      CommitNode item = (CommitNode) myLocalTreeBuilder.ItemByNode ((IAbstractTreeNode) treeListLocal.FocusedNode);
      if (InlineAction != null)
        InlineAction (item, description);
    }

    /// <summary>
    /// Splits the space into two equal sides around the gutter. At 640 px with a 50 px gutter:
    /// sideWidth 295 and left 345. The repository panel is 346 px wide and includes the gutter; the
    /// local panel starts at 344 with width 296, so the two overlap by 2 px.
    /// </summary>
    public void OnTreePanelResize(object sender, EventArgs e) {
      int gutterWidth = treeListRepository.Columns[1].Width;
      int sideWidth = (panelTrees.Width - gutterWidth)/2;//max with side panels
      int left = sideWidth + gutterWidth;
      int rightWidth = panelTrees.Width - left;      
      panelRepository.Bounds = new Rectangle (0, 0, left+1, panelTrees.Height);
      panelLocal.Bounds = new Rectangle(left-1, 0, rightWidth+1, panelTrees.Height);      
    }

    /// <summary>
    /// A right click raises PopupMenu only when exactly one item is selected. Selection reads the
    /// local tree, which the mirroring keeps in step with the repository tree.
    /// </summary>
    private void OnTreeNodeClick (MouseButtons button, Point point, DevExpressTreeNode node)
    {
      if (button == MouseButtons.Right)
      {
        CommitNode[] nodes = Selection;
        if (nodes.Length == 1 && PopupMenu != null)
        {
          PopupMenu (nodes[0]);
        }
      }      
    }

    ///<summary>
    ///  Return the array of currently selected nodes.   Convenience accessor.
    ///</summary>
    public CommitNode[] Selection
    {
      get
      {
        // Items come in the order of the local tree's selection. A node with no matching item adds
        // a null entry.
        ArrayList items = new ArrayList();
        foreach (TreeListNode node in treeListLocal.Selection)
        {
          items.Add(ItemByNode(node));
        }
        return (CommitNode[])items.ToArray (typeof(CommitNode));
      }
    }
  }
}
