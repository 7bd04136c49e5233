/*
 * Hosts a tree of find results under a header with a primary toolbar, a grouping combo and a
 * filter toolbar, and turns user input into calls on the owning FindResultsView. The constructor
 * builds the controls, fills the combo from the Grouping type by reflection, loads toolbar images
 * and registers action handlers with the ActionManager; Dispose removes those same handlers again.
 * Enter, double-click, autoscroll, the GoToUsage action and next/previous moves all end in
 * GoToNode, which passes the tree node to the view. The read, write and all-usages buttons are
 * kept as a radio group by hand, and their state is mirrored into the view's ShowReads and
 * ShowWrites.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTreeBuilder;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using DevExpress.Utils;
using DevExpress.XtraTreeList;

namespace JetBrains.MelbeTra.FindResultsView.Impl
{

  /// <summary>
  /// Besides the control role, it supplies PreviousExists, NextExists and the MoveTo...Occurence
  /// methods that INavigateOccurenceProvider callers use.
  /// </summary>
  public class FindResultsViewPanel : UserControl, INavigateOccurenceProvider
  {
    private FindResultsView myView;
    private DevExpressTreeControl myTreeList;
    private Panel panel1;
    private Label label1;
    private ComboBox myGroupingCombo;
    private Panel panel2;
    private ToolBar myPrimaryToolbar;
    private ToolBarButton myExpandAllButton;
    private ToolBarButton myCollapseAllButton;
    private ToolBarButton myUpButton;
    private ToolBarButton myDownButton;
    private Panel panel3;
    private ToolBar myFilterToolbar;
    private ToolBarButton myMergeOccurencesButton;
    private ToolBarButton myAutoscrollToSourceButton;
    private ToolBarButton myRerunSearchButton;
    private ToolBarButton myExportButton;
    private IContainer components;

    /// <summary>
    /// Kept as fields because Dispose must pass the very same instances to RemoveHandler that the
    /// constructor passed to AddHandler.
    /// </summary>
    private readonly ExpandAllActionHandler myExpandAllActionHandler;
    private readonly CollapseAllActionHandler myCollapseAllActionHandler;
    private readonly RerunSearchActionHandler myRerunSearchActionHandler;
    private readonly ExportToTextActionHandler myExportToTextActionHandler;
    private readonly NavigateToUsageActionHandler myGoToUsageActionHandler;
    private readonly GoToNextPreviousUsageActionHandler myGoToNextActionHandler;
    private readonly GoToNextPreviousUsageActionHandler myGoToPreviousActionHandler;
    private ToolBarButton myShowReadUsages;
    private ToolBarButton myShowWriteUsages;
    private ToolBarButton myShowAllUsages;
    private ToolBarButton separator1;
    private ToolBarButton separator2;
    private AutoScrollUtil myAutoScrollUtil;
    /// <summary>
    /// Guards Dispose so the action handlers are unregistered at most once.
    /// </summary>
    private bool myIsDisposed = false;

    /// <summary>
    /// InitializeComponent must run first, because every later step reads or configures controls it
    /// creates.
    /// </summary>
    internal FindResultsViewPanel(FindResultsView view)
    {
      myView = view;
      BackColor = SystemColors.Control;

      InitializeComponent();

      // The autoscroll helper needs the tree, so it can only be built here; its starting state
      // copies the autoscroll button, which is not pushed at this point.
      myAutoScrollUtil = new AutoScrollUtil(myTreeList, new AutoScrollDelegate(OnAutoScroll));
      myAutoScrollUtil.ScrollOnDoubleClick = false;
      myAutoScrollUtil.AutoScrollToSource = myAutoscrollToSourceButton.Pushed;
      myTreeList.RootNodeVisible = false;
      myTreeList.KeyDown += new KeyEventHandler(MyTreeList_OnKeyDown);
      // Multi-selection in the tree follows the view's ShowCheckboxes setting.
      myTreeList.OptionsSelection.MultiSelect = myView.ShowCheckboxes;

      // Each public static field of type Grouping becomes one combo entry. Its title comes from
      // the field's GroupingAttribute. The combo is left with no selection, so the Grouping getter
      // returns Grouping.NONE until something selects an entry.
      foreach (FieldInfo field in typeof(Grouping).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        if (field.FieldType == typeof(Grouping))
        {
          object[] attributes = field.GetCustomAttributes(typeof(GroupingAttribute), false);
          // Fields with no GroupingAttribute, or with more than one, are skipped.
          if (attributes.Length == 1)
          {
            GroupingAttribute attribute = (GroupingAttribute) attributes[0];
            Grouping grouping = (Grouping) field.GetValue(null);
            myGroupingCombo.Items.Add(new GroupingEntry(grouping, attribute));
          }
        }
      }

      myExpandAllActionHandler = new ExpandAllActionHandler(this);
      myCollapseAllActionHandler = new CollapseAllActionHandler(this);
      myRerunSearchActionHandler = new RerunSearchActionHandler(this);
      myExportToTextActionHandler = new ExportToTextActionHandler(this);
      myGoToUsageActionHandler = new NavigateToUsageActionHandler(this, true);
      myGoToNextActionHandler = new GoToNextPreviousUsageActionHandler(this,
                                                                       GoToNextPreviousUsageActionHandler.Direction.Next);
      myGoToPreviousActionHandler = new GoToNextPreviousUsageActionHandler(this,
                                                                           GoToNextPreviousUsageActionHandler.Direction.
                                                                             Previous);

      // Starts the read/write radio group in the all-usages state, which matches ShowReads and
      // ShowWrites both reading true.
      myShowAllUsages.Pushed = true;

      // The order of the Images.Add calls fixes the indices that InitializeComponent's ImageIndex
      // values point at. On this toolbar they are 0 expand, 1 collapse, 2 up, 3 down, 4 rerun and
      // 5 export. Reordering the calls would show the wrong icons.
      myPrimaryToolbar.Divider = false;
      myPrimaryToolbar.Appearance = ToolBarAppearance.Flat;
      myPrimaryToolbar.ImageList = new ImageList();
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("expandall.gif"));
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("collapseall.gif"));
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("up.gif"));
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("down.gif"));
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("refreshUsages.gif", Assembly.GetExecutingAssembly()));
      myPrimaryToolbar.ImageList.Images.Add(ResourceLoader.GetImage("export.gif", Assembly.GetExecutingAssembly()));

      // Indices here are 0 merge duplicates, 1 read, 2 write, 3 read/write (the all-usages button)
      // and 4 autoscroll.
      myFilterToolbar.Divider = false;
      myFilterToolbar.Appearance = ToolBarAppearance.Flat;
      myFilterToolbar.ImageList = new ImageList();
      myFilterToolbar.ImageList.Images.Add(ResourceLoader.GetImage("filterdups.gif", Assembly.GetExecutingAssembly()));
      myFilterToolbar.ImageList.Images.Add(ResourceLoader.GetImage("read.gif", Assembly.GetExecutingAssembly()));
      myFilterToolbar.ImageList.Images.Add(ResourceLoader.GetImage("write.gif", Assembly.GetExecutingAssembly()));
      myFilterToolbar.ImageList.Images.Add(ResourceLoader.GetImage("readWrite.gif", Assembly.GetExecutingAssembly()));
      myFilterToolbar.ImageList.Images.Add(ResourceLoader.GetImage("autoScrollToSource.gif"));


      // Registration is skipped under the test shell; Dispose tests the same flag, so adding and
      // removing handlers stay paired.
      if (!Shell.Shell.Instance.IsTestShell)
      {
        ActionManager.Instance.GetAction("FindResultsView.ExpandAll").AddHandler(myExpandAllActionHandler);
        ActionManager.Instance.GetAction("FindResultsView.CollapseAll").AddHandler(myCollapseAllActionHandler);
        ActionManager.Instance.GetAction("FindResultsView.RerunSearch").AddHandler(myRerunSearchActionHandler);
        ActionManager.Instance.GetAction("FindResultsView.ExportToText").AddHandler(myExportToTextActionHandler);
        ActionManager.Instance.GetAction("FindResultsView.GoToUsage").AddHandler(myGoToUsageActionHandler);

        ActionManager.Instance.GetAction("GotoNextOccurence").
          AddHandler(myGoToNextActionHandler);

        ActionManager.Instance.GetAction("GotoPreviousOccurence").
          AddHandler(myGoToPreviousActionHandler);
      }
    }

    /// <summary>
    /// Only Enter is handled, and nothing happens without a focused node. Ctrl+Enter navigates and
    /// moves focus. Plain Enter toggles expansion on a node with children and marks the key
    /// handled. On a leaf it navigates while keeping focus in the tree.
    /// </summary>
    private void MyTreeList_OnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        TreeListNode node = myTreeList.FocusedNode;
        if (node == null)
          return;
        if (e.Control)
        {
          GoToNode(node, true);
        }
        else if (node.HasChildren)
        {
          node.Expanded = !node.Expanded;
          e.Handled = true;
        }
        else
        {
          GoToNode(node, false);
        }
      }
    }

    /// <summary>
    /// The flag is set before the handlers are removed, so a repeated Dispose(true) returns early,
    /// and that early return also skips base.Dispose. A call with disposing false goes straight to
    /// the base.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (myIsDisposed)
          return;

        myIsDisposed = true;
        if (components != null)
          components.Dispose();
        if (!Shell.Shell.Instance.IsTestShell)
        {
          ActionManager.Instance.GetAction("FindResultsView.ExpandAll").RemoveHandler(myExpandAllActionHandler);
          ActionManager.Instance.GetAction("FindResultsView.CollapseAll").RemoveHandler(myCollapseAllActionHandler);
          ActionManager.Instance.GetAction("FindResultsView.RerunSearch").RemoveHandler(myRerunSearchActionHandler);
          ActionManager.Instance.GetAction("FindResultsView.ExportToText").RemoveHandler(myExportToTextActionHandler);
          ActionManager.Instance.GetAction("FindResultsView.GoToUsage").RemoveHandler(myGoToUsageActionHandler);

          ActionManager.Instance.GetAction("GotoNextOccurence").
            RemoveHandler(myGoToNextActionHandler);

          ActionManager.Instance.GetAction("GotoPreviousOccurence").
            RemoveHandler(myGoToPreviousActionHandler);
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Only repaints the tree; it does not rebuild its nodes.
    /// </summary>
    public void RefreshTree()
    {
      myTreeList.Refresh();
    }

    #region Component Designer generated code

    /// <summary>
    /// Lays out a 32-pixel header (panel1) above the tree, which is anchored on all sides at y 32.
    /// Left to right, the header holds the primary toolbar, the "Grouping:" label, the combo and
    /// the filter toolbar. This method also wires the double-click, both ButtonClick handlers and
    /// the combo's SelectedIndexChanged. The ImageIndex values set here refer to image lists that
    /// the constructor fills afterwards.
    /// </summary>
    private void InitializeComponent()
    {
      myTreeList = new DevExpressTreeControl();
      panel1 = new System.Windows.Forms.Panel();
      panel3 = new System.Windows.Forms.Panel();
      myFilterToolbar = new System.Windows.Forms.ToolBar();
      myMergeOccurencesButton = new System.Windows.Forms.ToolBarButton();
      myShowAllUsages = new System.Windows.Forms.ToolBarButton();
      myShowReadUsages = new System.Windows.Forms.ToolBarButton();
      myShowWriteUsages = new System.Windows.Forms.ToolBarButton();
      myAutoscrollToSourceButton = new System.Windows.Forms.ToolBarButton();
      panel2 = new System.Windows.Forms.Panel();
      myPrimaryToolbar = new System.Windows.Forms.ToolBar();
      myRerunSearchButton = new System.Windows.Forms.ToolBarButton();
      myExpandAllButton = new System.Windows.Forms.ToolBarButton();
      myCollapseAllButton = new System.Windows.Forms.ToolBarButton();
      myUpButton = new System.Windows.Forms.ToolBarButton();
      myDownButton = new System.Windows.Forms.ToolBarButton();
      myExportButton = new System.Windows.Forms.ToolBarButton();
      myGroupingCombo = new System.Windows.Forms.ComboBox();
      label1 = new System.Windows.Forms.Label();
      separator1 = new System.Windows.Forms.ToolBarButton();
      separator2 = new System.Windows.Forms.ToolBarButton();

      ((System.ComponentModel.ISupportInitialize) (myTreeList)).BeginInit();
      panel1.SuspendLayout();
      panel3.SuspendLayout();
      panel2.SuspendLayout();
      SuspendLayout();
      //
      // myTreeList
      //
      myTreeList.Anchor =
        ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
         | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
      myTreeList.Appearance.Empty.BackColor = System.Drawing.SystemColors.Window;
      myTreeList.Appearance.Empty.Options.UseBackColor = true;
      myTreeList.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Highlight;
      myTreeList.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
      myTreeList.Appearance.FocusedRow.Options.UseBackColor = true;
      myTreeList.Appearance.FocusedRow.Options.UseForeColor = true;
      myTreeList.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Control;
      myTreeList.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.ControlText;
      myTreeList.Appearance.HideSelectionRow.Options.UseBackColor = true;
      myTreeList.Appearance.HideSelectionRow.Options.UseForeColor = true;
      myTreeList.Appearance.Row.BackColor = System.Drawing.SystemColors.Window;
      myTreeList.Appearance.Row.ForeColor = System.Drawing.SystemColors.WindowText;
      myTreeList.Appearance.Row.Options.UseBackColor = true;
      myTreeList.Appearance.Row.Options.UseForeColor = true;
      myTreeList.Appearance.SelectedRow.BackColor = System.Drawing.SystemColors.Highlight;
      myTreeList.Appearance.SelectedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
      myTreeList.Appearance.SelectedRow.Options.UseBackColor = true;
      myTreeList.Appearance.SelectedRow.Options.UseForeColor = true;
      
      myTreeList.CyclicScroll = false;
      myTreeList.Location = new System.Drawing.Point(0, 32);
      myTreeList.Name = "myTreeList";
      myTreeList.OptionsBehavior.AutoNodeHeight = false;
      myTreeList.OptionsBehavior.Editable = false;
      myTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
      myTreeList.OptionsView.AutoWidth = false;
      myTreeList.OptionsView.ShowColumns = false;
      myTreeList.OptionsView.ShowFocusedFrame = false;
      myTreeList.OptionsView.ShowHorzLines = false;
      myTreeList.OptionsView.ShowIndicator = false;
      myTreeList.OptionsView.ShowRoot = false;
      myTreeList.OptionsView.ShowVertLines = false;
      myTreeList.Size = new System.Drawing.Size(704, 160);
      myTreeList.TabIndex = 0;
      myTreeList.DoubleClick += new System.EventHandler(myTreeList_DoubleClick);
      //
      // panel1
      //
      panel1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      panel1.Controls.Add(panel3);
      panel1.Controls.Add(panel2);
      panel1.Controls.Add(myGroupingCombo);
      panel1.Controls.Add(label1);
      panel1.Location = new System.Drawing.Point(0, 0);
      panel1.Name = "panel1";
      panel1.Size = new System.Drawing.Size(704, 32);
      panel1.TabIndex = 1;
      //
      // panel3
      //
      panel3.Controls.Add(myFilterToolbar);
      panel3.Location = new System.Drawing.Point(528, 7);
      panel3.Name = "panel3";
      panel3.Size = new System.Drawing.Size(173, 25);
      panel3.TabIndex = 3;
      //
      // myFilterToolbar
      //
      myFilterToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            separator1,
            myMergeOccurencesButton,
            myShowAllUsages,
            myShowReadUsages,
            myShowWriteUsages,
            myAutoscrollToSourceButton,
            separator2});
      myFilterToolbar.DropDownArrows = true;
      myFilterToolbar.Location = new System.Drawing.Point(0, 0);
      myFilterToolbar.Name = "myFilterToolbar";
      myFilterToolbar.ShowToolTips = true;
      myFilterToolbar.Size = new System.Drawing.Size(173, 28);
      myFilterToolbar.TabIndex = 0;
      myFilterToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(myFilterToolbar_ButtonClick);
      //
      // myMergeOccurencesButton
      //
      myMergeOccurencesButton.ImageIndex = 0;
      myMergeOccurencesButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      myMergeOccurencesButton.ToolTipText = "Merge occurences on the same line";
      //
      // myShowAllUsages
      //
      myShowAllUsages.ImageIndex = 3;
      myShowAllUsages.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      myShowAllUsages.ToolTipText = "Show all usages";
      //
      // myShowReadUsages
      //
      myShowReadUsages.ImageIndex = 1;
      myShowReadUsages.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      myShowReadUsages.ToolTipText = "Show only read usages";
      //
      // myShowWriteUsages
      //
      myShowWriteUsages.ImageIndex = 2;
      myShowWriteUsages.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      myShowWriteUsages.ToolTipText = "Show only write usages";
      //
      // myAutoscrollToSourceButton
      //
      myAutoscrollToSourceButton.ImageIndex = 4;
      myAutoscrollToSourceButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      myAutoscrollToSourceButton.ToolTipText = "Automatically navigate to the corresponding source location when browsing usages tree";
      //
      // panel2
      //
      panel2.Controls.Add(myPrimaryToolbar);
      panel2.Location = new System.Drawing.Point(0, 7);
      panel2.Name = "panel2";
      panel2.Size = new System.Drawing.Size(147, 25);
      panel2.TabIndex = 2;
      //
      // myPrimaryToolbar
      //
      myPrimaryToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            myRerunSearchButton,
            myExpandAllButton,
            myCollapseAllButton,
            myUpButton,
            myDownButton,
            myExportButton});
      myPrimaryToolbar.DropDownArrows = true;
      myPrimaryToolbar.Location = new System.Drawing.Point(0, 0);
      myPrimaryToolbar.Name = "myPrimaryToolbar";
      myPrimaryToolbar.ShowToolTips = true;
      myPrimaryToolbar.Size = new System.Drawing.Size(147, 28);
      myPrimaryToolbar.TabIndex = 0;
      myPrimaryToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(myPrimaryToolbar_ButtonClick);
      //
      // myRerunSearchButton
      //
      myRerunSearchButton.ImageIndex = 4;
      myRerunSearchButton.ToolTipText = "Rerun the search";
      //
      // myExpandAllButton
      //
      myExpandAllButton.ImageIndex = 0;
      myExpandAllButton.ToolTipText = "Expand all nodes (Control+Alt+Num +)";
      //
      // myCollapseAllButton
      //
      myCollapseAllButton.ImageIndex = 1;
      myCollapseAllButton.ToolTipText = "Collapse all nodes (Control+Alt+Num -)";
      //
      // myUpButton
      //
      myUpButton.ImageIndex = 2;
      myUpButton.ToolTipText = "Go to previous occurence (Control+Alt+Up Arrow)";
      //
      // myDownButton
      //
      myDownButton.ImageIndex = 3;
      myDownButton.ToolTipText = "Go to next occurence (Control+Alt+Down Arrow)";
      //
      // myExportButton
      //
      myExportButton.ImageIndex = 5;
      myExportButton.ToolTipText = "Export view to text file or clipboard (Alt+O)";
      //
      // myGroupingCombo
      //
      myGroupingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      myGroupingCombo.Location = new System.Drawing.Point(240, 6);
      myGroupingCombo.Name = "myGroupingCombo";
      myGroupingCombo.Size = new System.Drawing.Size(282, 21);
      myGroupingCombo.TabIndex = 1;
      myGroupingCombo.SelectedIndexChanged += new System.EventHandler(myGroupingCombo_SelectedIndexChanged);
      //
      // label1
      //
      label1.Location = new System.Drawing.Point(153, 9);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(81, 19);
      label1.TabIndex = 0;
      label1.Text = "Grouping:";
      // 
      // separators
      //
      separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator; 
      separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator; 
      //
      // FindResultsViewPanel
      //
      Controls.Add(panel1);
      Controls.Add(myTreeList);
      Name = "FindResultsViewPanel";
      Size = new System.Drawing.Size(704, 192);
      ((System.ComponentModel.ISupportInitialize) (myTreeList)).EndInit();
      panel1.ResumeLayout(false);
      panel3.ResumeLayout(false);
      panel3.PerformLayout();
      panel2.ResumeLayout(false);
      panel2.PerformLayout();
      ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Runs for both user picks and the Grouping setter's SelectedIndex change, so either way the
    /// view receives the entry now selected.
    /// </summary>
    private void myGroupingCombo_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      myView.Grouping = Grouping;
    }

    /// <summary>
    /// Autoscroll navigation never transfers focus, so the keyboard stays in the tree while the
    /// user browses.
    /// </summary>
    private void OnAutoScroll(DevExpressTreeNode node)
    {
      Logger.Assert(node != null, "node != null");
      GoToNode(node, false);
    }

    /// <summary>
    /// Reacts only when the tree reports the left button and the hit test lands on a cell with a
    /// node. Double-clicks on empty space or non-cell areas are ignored; a hit navigates and moves
    /// focus.
    /// </summary>
    private void myTreeList_DoubleClick(object sender, System.EventArgs e)
    {
      if (myTreeList.MouseButton == MouseButtons.Left)
      {
        Point point = myTreeList.PointToClient(Control.MousePosition);
        TreeListHitTest hitTest = myTreeList.ViewInfo.GetHitTest(point);
        if (hitTest.HitInfoType == HitInfoType.Cell && hitTest.Node != null)
        {
          GoToNode(hitTest.Node, true);
        }
      }
    }

    #region ToolbarButtons

    public DevExpressTreeControl TreeList
    {
      get { return myTreeList; }
    }

    public IFindResultsView View
    {
      get { return myView; }
    }

    /// <summary>
    /// Setting a value that equals the current one returns early only if an entry is selected.
    /// Example: NONE with no selection still searches the entries, because the getter reports NONE
    /// for a null selection. The first entry with a matching Grouping is selected. If none matches,
    /// the selection is left as it was without any error.
    /// </summary>
    public Grouping Grouping
    {
      set
      {
        if (Grouping == value && myGroupingCombo.SelectedItem != null)
          return;
        for (int i = 0; i < myGroupingCombo.Items.Count; i++)
        {
          if (((GroupingEntry) myGroupingCombo.Items[i]).Grouping == value)
          {
            myGroupingCombo.SelectedIndex = i;
            return;
          }
        }
      }
      get
      {
        GroupingEntry entry = (GroupingEntry) myGroupingCombo.SelectedItem;
        if (entry == null)
          return Grouping.NONE;
        return entry.Grouping;
      }
    }

    /// <summary>
    /// Reads are shown unless the write-only button is pushed. The setter only moves button states
    /// and does not notify myView. Setting true while write-only is pushed switches to all. Setting
    /// false while all is pushed switches to write-only. Other combinations leave the buttons
    /// unchanged.
    /// </summary>
    public bool ShowReads
    {
      get { return !myShowWriteUsages.Pushed; }
      set
      {
        if (value)
        {
          if (myShowWriteUsages.Pushed)
          {
            myShowAllUsages.Pushed = true;
            myShowWriteUsages.Pushed = false;
          }
        }
        else
        {
          if (myShowAllUsages.Pushed)
          {
            myShowWriteUsages.Pushed = true;
            myShowAllUsages.Pushed = false;
          }
        }
      }
    }

    /// <summary>
    /// Mirror image of ShowReads: writes are hidden only while read-only is pushed, and the setter
    /// swaps between all and read-only.
    /// </summary>
    public bool ShowWrites
    {
      get { return !myShowReadUsages.Pushed; }
      set
      {
        if (value)
        {
          if (myShowReadUsages.Pushed)
          {
            myShowAllUsages.Pushed = true;
            myShowReadUsages.Pushed = false;
          }
        }
        else
        {
          if (myShowAllUsages.Pushed)
          {
            myShowReadUsages.Pushed = true;
            myShowAllUsages.Pushed = false;
          }
        }
      }
    }

    public bool MergeOccurences
    {
      get { return myMergeOccurencesButton.Pushed; }
      set { myMergeOccurencesButton.Pushed = value; }
    }

    /// <summary>
    /// Disabling the merge button also unpushes it, so a disabled button never shows as active.
    /// </summary>
    public bool AllowMergingOccurences
    {
      get { return myMergeOccurencesButton.Enabled; }
      set
      {
        myMergeOccurencesButton.Enabled = value;
        if (!value && MergeOccurences)
          MergeOccurences = false;
      }
    }

    /// <summary>
    /// Keeps the button and the autoscroll helper in step; the helper decides whether tree browsing
    /// triggers OnAutoScroll.
    /// </summary>
    public bool AutoscrollToSource
    {
      get { return myAutoscrollToSourceButton.Pushed; }
      set
      {
        myAutoscrollToSourceButton.Pushed = value;
        myAutoScrollUtil.AutoScrollToSource = value;
      }
    }

    /// <summary>
    /// The getter looks only at the all-usages button, since the setter always changes the three
    /// buttons together.
    /// </summary>
    public bool ShowReadWriteFilters
    {
      get { return myShowAllUsages.Visible; }
      set
      {
        myShowAllUsages.Visible = value;
        myShowReadUsages.Visible = value;
        myShowWriteUsages.Visible = value;
      }
    }

    public bool RerunSearchEnabled
    {
      get { return myRerunSearchButton.Enabled; }
      set { myRerunSearchButton.Enabled = value; }
    }

    #endregion

    #region ToolbarButtonHandlers

    /// <summary>
    /// Each button is tested in turn by reference; rerun returns straight away. Up and Down
    /// navigate without taking focus away from the tree.
    /// </summary>
    private void myPrimaryToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button == myCollapseAllButton)
      {
        myView.CollapseAll();
      }
      if (e.Button == myExpandAllButton)
      {
        myView.ExpandAll();
      }
      if (e.Button == myUpButton)
      {
        MoveToPreviousOccurence(false);
      }
      if (e.Button == myDownButton)
      {
        MoveToNextOccurence(false);
      }
      if (e.Button == myRerunSearchButton)
      {
        myView.RerunSearch();
        return;
      }
      if (e.Button == myExportButton)
      {
        myView.Export();
      }
    }

    /// <summary>
    /// The three read/write buttons act as a radio group. Pushing one sets both view flags and
    /// unpushes the other two. For example, clicking Read while All is pushed gives ShowReads true,
    /// ShowWrites false, with All and Write unpushed. Clicking the already pushed button toggles it
    /// off, and the else branch pushes it back, so one of them always stays pushed.
    /// </summary>
    private void myFilterToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button.Pushed)
      {
        if (e.Button == myShowAllUsages)
        {
          myView.ShowReads = true;
          myView.ShowWrites = true;
          myShowReadUsages.Pushed = false;
          myShowWriteUsages.Pushed = false;
        }
        if (e.Button == myShowReadUsages)
        {
          myView.ShowReads = true;
          myView.ShowWrites = false;
          myShowAllUsages.Pushed = false;
          myShowWriteUsages.Pushed = false;
        }
        if (e.Button == myShowWriteUsages)
        {
          myView.ShowReads = false;
          myView.ShowWrites = true;
          myShowReadUsages.Pushed = false;
          myShowAllUsages.Pushed = false;
        }
      }
      else if (e.Button == myShowReadUsages || e.Button == myShowWriteUsages || e.Button == myShowAllUsages)
      {
        e.Button.Pushed = true;
      }
      // The view is written only when its value differs from the button.
      if (e.Button == myMergeOccurencesButton)
      {
        if (myMergeOccurencesButton.Pushed != myView.MergeOccurences)
          myView.MergeOccurences = myMergeOccurencesButton.Pushed;
      }
      // Turning autoscroll on jumps at once to the focused node, without moving focus, before the
      // view is told the new state.
      if (e.Button == myAutoscrollToSourceButton)
      {
        if (myAutoscrollToSourceButton.Pushed)
        {
          TreeListNode node = myTreeList.FocusedNode;
          if (node != null)
          {
            GoToNode(node, false);
          }
        }
        myView.AutoscrollToSource = myAutoscrollToSourceButton.Pushed;
      }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Each action handler passes the panel to ControlActionHandler and forwards DoExecute to the
    /// matching view operation.
    /// </summary>
    private class ExpandAllActionHandler : ControlActionHandler
    {
      private FindResultsViewPanel myPanel;

      public ExpandAllActionHandler(FindResultsViewPanel panel) : base(panel)
      {
        myPanel = panel;
      }

      protected override void DoExecute(IDataContext context)
      {
        myPanel.myView.ExpandAll();
      }
    }

    private class CollapseAllActionHandler : ControlActionHandler
    {
      private FindResultsViewPanel myPanel;

      public CollapseAllActionHandler(FindResultsViewPanel panel) : base(panel)
      {
        myPanel = panel;
      }

      protected override void DoExecute(IDataContext context)
      {
        myPanel.myView.CollapseAll();
      }
    }

    private class RerunSearchActionHandler : ControlActionHandler
    {
      private FindResultsViewPanel myPanel;

      public RerunSearchActionHandler(FindResultsViewPanel panel) : base(panel)
      {
        myPanel = panel;
      }

      protected override void DoExecute(IDataContext context)
      {
        myPanel.myView.RerunSearch();
      }
    }

    private class ExportToTextActionHandler : ControlActionHandler
    {
      private FindResultsViewPanel myPanel;

      public ExportToTextActionHandler(FindResultsViewPanel panel) : base(panel)
      {
        myPanel = panel;
      }

      protected override void DoExecute(IDataContext context)
      {
        myPanel.myView.Export();
      }
    }

    /// <summary>
    /// The constructor receives true here, so the GoToUsage action moves focus to the target; the
    /// focused node is passed on as is.
    /// </summary>
    private class NavigateToUsageActionHandler : ControlActionHandler
    {
      private FindResultsViewPanel myPanel;
      private bool myTransferFocus;

      public NavigateToUsageActionHandler(FindResultsViewPanel panel, bool transferFocus) : base(panel)
      {
        myPanel = panel;
        myTransferFocus = transferFocus;
      }

      protected override void DoExecute(IDataContext context)
      {
        myPanel.GoToNode(myPanel.myTreeList.FocusedNode, myTransferFocus);
      }
    }

    #endregion

    /// <summary>
    /// Tree nodes must implement IAbstractTreeNode, or the cast throws InvalidCastException; a null
    /// node reaches the view as null.
    /// </summary>
    private void GoToNode(TreeListNode node, bool transferFocus)
    {
      myView.GoToNode((IAbstractTreeNode) node, transferFocus);
    }

    /// <summary>
    /// Next and previous actions both call the panel's MoveTo...Occurence overloads with false, so
    /// focus stays in the tree.
    /// </summary>
    private class GoToNextPreviousUsageActionHandler : ControlActionHandler
    {
      public enum Direction
      {
        Next,
        Previous
      }

      private readonly Direction myDirection;
      private readonly FindResultsViewPanel myPanel;

      public GoToNextPreviousUsageActionHandler(FindResultsViewPanel panel, Direction direction) : base(panel)
      {
        myDirection = direction;
        myPanel = panel;
      }

      protected override void DoExecute(IDataContext context)
      {
        switch (myDirection)
        {
          case Direction.Next:
            myPanel.MoveToNextOccurence(false);
            break;
          case Direction.Previous:
            myPanel.MoveToPreviousOccurence(false);
            break;
        }
      }
    }

    /// <summary>
    /// Update returns false and Execute does nothing, so this class adds no behaviour of its own
    /// for the listed action ids.
    /// </summary>
    [ActionHandler("FindResultsView.ExpandAll", "FindResultsView.CollapseAll",
      "FindResultsView.RerunSearch", "FindResultsView.ExportToText", "FindResultsView.GoToUsage",
      "FindResultsView.HighlightUsage", "GotoNextOccurence", "GotoPreviousOccurence")]
    private class DummyHandler : IActionHandler
    {
      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      {
        return false;
      }

      public void Execute(IDataContext context, DelegateExecute nextExecute)
      {
      }
    }

    /// <summary>
    /// Combo item pairing a Grouping with its attribute; the combo shows ToString, which is the
    /// attribute's Title.
    /// </summary>
    private class GroupingEntry
    {
      private readonly GroupingAttribute myAttribute;
      private readonly Grouping myGrouping;

      public GroupingEntry(Grouping grouping, GroupingAttribute attribute)
      {
        Logger.Assert(grouping != null, "grouping != null");
        Logger.Assert(attribute != null, "attribute != null");

        myGrouping = grouping;
        myAttribute = attribute;
      }

      public Grouping Grouping
      {
        get { return myGrouping; }
      }

      public override string ToString()
      {
        return myAttribute.Title;
      }
    }

    /// <summary>
    /// Both directions are always reported as available, whatever the tree contains.
    /// </summary>
    public bool PreviousExists
    {
      get { return true; }
    }

    public bool NextExists
    {
      get { return true; }
    }

    /// <summary>
    /// The parameterless overloads transfer focus. The toolbar and the action handlers call the
    /// bool overloads with false instead.
    /// </summary>
    public void MoveToNextOccurence()
    {
      MoveToNextOccurence(true);
    }

    /// <summary>
    /// The view moves the usage first. The navigation target is then whatever node is focused in
    /// the tree after that call.
    /// </summary>
    public void MoveToNextOccurence(bool transferFocus)
    {
      myView.GoToNextUsage();
      GoToNode(myTreeList.FocusedNode, transferFocus);
    }

    public void MoveToPreviousOccurence()
    {
      MoveToPreviousOccurence(true);
    }

    public void MoveToPreviousOccurence(bool transferFocus)
    {
      myView.GoToPreviousUsage();
      GoToNode(myTreeList.FocusedNode, transferFocus);
    }
  }
}
