/*
 * A profiler view that lists every function of a snapshot in a flat top list and shows, in a
 * bottom list, the functions called by the row focused on top. The constructor builds a
 * FunctionInfoCollection from the snapshot root and gives the same atomic-signature set to that
 * collection and to the function list structure. Each DevExpress tree-list control is filled from
 * its list structure through an AbstractTreeBuilder. Focusing a top row swaps the callee list's
 * Function and rebuilds the bottom tree. Filter changes, LazyInit and ChangeCollapsingOfCallees
 * all recalculate the collection first and then rebuild both trees, in that order. GetData hands
 * out different providers depending on which of the two lists has keyboard focus.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
  public class PlainViewControl : JetBrains.dotTrace.Utils.ControlUpdater.ControlWithLazyInitingBase, JetBrains.dotTrace.Controls.TreeViewWithFindModel.ITreeViewControl, JetBrains.dotTrace.Controls.TreeViewWithFindModel.IMarkedNodeProvider, JetBrains.MelbeTra.ActionManagement.IDataProvider, global::Utils.TreeHelper.ITextTree, global::Utils.TreeHelper.IXMLTree, JetBrains.dotTrace.SourcePreview.ISignatureContainer, JetBrains.dotTrace.Components.IStatusProvider, JetBrains.dotTrace.Components.FilterManagement.IFilterListenerControl, JetBrains.dotTrace.Utils.ControlUpdater.IObjectWithEnablingState, JetBrains.MelbeTra.CommonControls.ITooltipProvider
  {
    private MyInfoContainerListControl myFunctionInfoListControl;
    private DevExpress.XtraTreeList.Columns.TreeListColumn mySignatureColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn myTimeColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn myOwnTimeColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn myCallsColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn myRecCallsColumn;
    private MyInfoContainerListControl myCalleeInfoListControl;
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
    private JetBrains.dotTrace.Utils.CustomUI.LabeledSplitter myLabeledSprlitter;
    private CalleeFunctionInfoListStructure myCalleeList;
    private FunctionInfoListStructure myFunctionList;
    private JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder myFunTreeBuilder;
    private JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder myCalleeTreeBuilder;
    /// <summary>
    /// Signatures whose callees are collapsed. The constructor assigns this one instance to both
    /// the collection and the function list, so a toggle here is seen by both once ReCalculate
    /// runs. Focusing a row whose signature is in the set leaves the callee list empty.
    /// </summary>
    private JetBrains.DataStructures.HashSet myAtomicFunctions;
    private FunctionInfoCollection myFunctionInfoCollection;
    private InfoContainerListPresenter myFunctionListPresenter;
    private TreeViewNavigator myFunctionTreeViewNavigator;
    private CalleeTreeViewNavigator myCalleeTreeViewNavigator;
    private InfoContainerListPresenter myCalleeListPresenter;
    /// <summary>
    /// Order matters: the list structures and presenters must exist before InitializeComponent,
    /// which passes them to the MyInfoContainerListControl constructors. The tree builders and
    /// navigators come after it, because they take the controls that InitializeComponent creates.
    /// </summary>
    public PlainViewControl(JetBrains.dotTrace.SnapShotTree.SnapshotMetaNode root)
    {
      this.myAtomicFunctions = new JetBrains.DataStructures.HashSet();
      this.myFunctionInfoCollection = new FunctionInfoCollection(root);
      // The same set is assigned to myFunctionList below; both must share it for collapse toggling
      // to stay consistent.
      this.myFunctionInfoCollection.AtomicFunction = this.myAtomicFunctions;
      this.myFunctionInfoCollection.SSNodeFilter = JetBrains.dotTrace.Components.FilterManagement.FilterManager.Instance.SnapshotNodeFilter;
      this.myCalleeList = new CalleeFunctionInfoListStructure();
      this.myCalleeListPresenter = new InfoContainerListPresenter(this.myCalleeList);
      this.myFunctionList = new FunctionInfoListStructure(this.myFunctionInfoCollection);
      this.myFunctionListPresenter = new InfoContainerListPresenter(this.myFunctionList);
      this.myFunctionList.AtomicFunction = this.myAtomicFunctions;
      this.InitializeComponent();
      this.myFunctionInfoListControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShowFunctionListContexMenu);
      this.myCalleeInfoListControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShowFunctionListContexMenu);
      this.myFunctionInfoListControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MyOnKeyDown);
      this.myFunctionInfoListControl.RowHeight = System.Windows.Forms.SystemInformation.MenuFont.Height + 2;
      // The control stays disabled here; the first calculation of data is done in LazyInit, not in
      // the constructor.
      this.Enabled = false;
      // Registers this control for filter changes, which arrive through OnFilterChanged.
      JetBrains.dotTrace.Components.FilterManagement.FilterChangedEventHelper.SubscribeControl(this);
      this.myFunctionInfoListControl.RootNodeVisible = false;
      this.myFunctionInfoListControl.FullRowSelect = true;
      this.myFunctionInfoListControl.TopVisibleNodeIndex = 0;
      this.myCalleeInfoListControl.RootNodeVisible = false;
      this.myCalleeInfoListControl.FullRowSelect = true;
      this.myCalleeInfoListControl.TopVisibleNodeIndex = 0;
      this.myCalleeInfoListControl.RowHeight = System.Windows.Forms.SystemInformation.MenuFont.Height + 2;
      this.myFunTreeBuilder = new JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder(this.myFunctionInfoListControl, this.myFunctionList, this.myFunctionListPresenter);
      this.myCalleeTreeBuilder = new JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder(this.myCalleeInfoListControl, this.myCalleeList, this.myCalleeListPresenter);
      this.myFunctionInfoListControl.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.OnFocusedNodeChanged);
      this.myFunctionInfoListControl.DoubleClick += new System.EventHandler(this.OnDoubleClick);
      this.myFunctionTreeViewNavigator = new TreeViewNavigator(this.myFunctionInfoListControl);
      this.myCalleeTreeViewNavigator = new CalleeTreeViewNavigator(this.myCalleeInfoListControl);
      // Focus given to the whole control is passed on to the top list, so keyboard commands and
      // GetData see the top list as focused.
      this.GotFocus += new System.EventHandler(this.MyOnGotFocus);
    }
    /// <summary>
    /// Disposes the designer container, then lets the base class dispose the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void MyOnGotFocus(object sender, System.EventArgs e)
    {
      this.myFunctionInfoListControl.Focus();
    }
    /// <summary>
    /// Both lists get five columns named Signature, Time, OwnTime, Calls and RecCalls; GetTooltip
    /// switches on these Name values, and every FieldName is the same. Controls are added
    /// fill-docked list first, then splitter, then bottom list; WinForms docks the last added
    /// first, so the callee list sits at the bottom, the splitter above it and the function list
    /// fills the rest.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.myFunctionInfoListControl = new MyInfoContainerListControl(this.myFunctionList, this.myFunctionListPresenter);
      this.mySignatureColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myTimeColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myOwnTimeColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myCallsColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myRecCallsColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myCalleeInfoListControl = new MyInfoContainerListControl(this.myCalleeList, this.myCalleeListPresenter);
      this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.myLabeledSprlitter = new JetBrains.dotTrace.Utils.CustomUI.LabeledSplitter();
      ((System.ComponentModel.ISupportInitialize) (this.myFunctionInfoListControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (this.myCalleeInfoListControl)).BeginInit();
      this.SuspendLayout();
// 
// myFunctionInfoListControl
// 
      this.myFunctionInfoListControl.Columns.Clear();
      this.myCalleeInfoListControl.Columns.Clear();
      this.myFunctionInfoListControl.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
        this.mySignatureColumn,
        this.myTimeColumn,
        this.myOwnTimeColumn,
        this.myCallsColumn,
        this.myRecCallsColumn});
      this.myFunctionInfoListControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myFunctionInfoListControl.GroupButtonSize = 10;
      this.myFunctionInfoListControl.IndicatorWidth = 11;
      this.myFunctionInfoListControl.Location = new System.Drawing.Point(0, 0);
      this.myFunctionInfoListControl.Name = "myFunctionInfoListControl";
      this.myFunctionInfoListControl.Size = new System.Drawing.Size(616, 349);
      this.myFunctionInfoListControl.TabIndex = 0;
      this.myFunctionInfoListControl.Text = "treeList1";
// 
// mySignatureColumn
// 
      this.mySignatureColumn.Caption = "Signature";
      this.mySignatureColumn.FieldName = "treeListColumn1";
      this.mySignatureColumn.Name = "Signature";
      this.mySignatureColumn.VisibleIndex = 0;
      this.mySignatureColumn.Width = 750;
// 
// myTimeColumn
// 
      this.myTimeColumn.Caption = "Time, ms";
      this.myTimeColumn.FieldName = "treeListColumn1";
      this.myTimeColumn.Name = "Time";
      this.myTimeColumn.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.myTimeColumn.VisibleIndex = 1;
      this.myTimeColumn.Width = 60;
// 
// myOwnTimeColumn
// 
      this.myOwnTimeColumn.Caption = "Own Time, ms";
      this.myOwnTimeColumn.FieldName = "treeListColumn1";
      this.myOwnTimeColumn.Name = "OwnTime";
      this.myOwnTimeColumn.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.myOwnTimeColumn.VisibleIndex = 2;
      this.myOwnTimeColumn.Width = 110;
// 
// myCallsColumn
// 
      this.myCallsColumn.Caption = "Calls";
      this.myCallsColumn.FieldName = "treeListColumn1";
      this.myCallsColumn.Name = "Calls";
      this.myCallsColumn.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.myCallsColumn.VisibleIndex = 3;
      this.myCallsColumn.Width = 60;
// 
// myRecCallsColumn
// 
      this.myRecCallsColumn.Caption = "Rec. Calls";
      this.myRecCallsColumn.FieldName = "treeListColumn1";
      this.myRecCallsColumn.Name = "RecCalls";
      this.myRecCallsColumn.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.myRecCallsColumn.VisibleIndex = 4;
      this.myRecCallsColumn.Width = 60;
// 
// myCalleeInfoListControl
// 
      this.myCalleeInfoListControl.BehaviorOptions = (DevExpress.XtraTreeList.BehaviorOptionsFlags) ((DevExpress.XtraTreeList.BehaviorOptionsFlags.KeepSelection | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowMoveColumnToDifferentBands | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowMoveColumnToOutsideChooser | DevExpress.XtraTreeList.BehaviorOptionsFlags.CanExpandOnDblClick | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowIncrementalSearch | DevExpress.XtraTreeList.BehaviorOptionsFlags.Markable | DevExpress.XtraTreeList.BehaviorOptionsFlags.ColumnsCanBlinkChanging));
      this.myCalleeInfoListControl.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
        this.treeListColumn1,
        this.treeListColumn2,
        this.treeListColumn3,
        this.treeListColumn4,
        this.treeListColumn5});
      this.myCalleeInfoListControl.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.myCalleeInfoListControl.GroupButtonSize = 10;
      this.myCalleeInfoListControl.IndicatorWidth = 11;
      this.myCalleeInfoListControl.Location = new System.Drawing.Point(0, 352);
      this.myCalleeInfoListControl.MenuOptions = DevExpress.XtraTreeList.MenuOptionsFlags.None;
      this.myCalleeInfoListControl.Name = "myCalleeInfoListControl";
      this.myCalleeInfoListControl.RowHeight = 15;
      this.myCalleeInfoListControl.Size = new System.Drawing.Size(616, 96);
      this.myCalleeInfoListControl.TabIndex = 1;
      this.myCalleeInfoListControl.Text = "treeList1";
// 
// treeListColumn1
// 
      this.treeListColumn1.Caption = "Signature";
      this.treeListColumn1.FieldName = "treeListColumn1";
      this.treeListColumn1.Name = "Signature";
      this.treeListColumn1.VisibleIndex = 0;
      this.treeListColumn1.Width = 750;
// 
// treeListColumn2
// 
      this.treeListColumn2.Caption = "Time, ms";
      this.treeListColumn2.FieldName = "treeListColumn1";
      this.treeListColumn2.Name = "Time";
      this.treeListColumn2.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.treeListColumn2.VisibleIndex = 1;
// 
// treeListColumn3
// 
      this.treeListColumn3.Caption = "Own Time, ms";
      this.treeListColumn3.FieldName = "treeListColumn1";
      this.treeListColumn3.Name = "OwnTime";
      this.treeListColumn3.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.treeListColumn3.VisibleIndex = 2;
// 
// treeListColumn4
// 
      this.treeListColumn4.Caption = "Calls";
      this.treeListColumn4.FieldName = "treeListColumn1";
      this.treeListColumn4.Name = "Calls";
      this.treeListColumn4.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.treeListColumn4.VisibleIndex = 3;
      this.treeListColumn4.Width = 60;
// 
// treeListColumn5
// 
      this.treeListColumn5.Caption = "Rec Calls";
      this.treeListColumn5.FieldName = "treeListColumn1";
      this.treeListColumn5.Name = "RecCalls";
      this.treeListColumn5.Options = (DevExpress.XtraTreeList.Columns.ColumnOptions) (DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized | DevExpress.XtraTreeList.Columns.ColumnOptions.CanMoved | DevExpress.XtraTreeList.Columns.ColumnOptions.CanSorted);
      this.treeListColumn5.VisibleIndex = 4;
      this.treeListColumn5.Width = 60;
// 
// myLabeledSprlitter
// 
      this.myLabeledSprlitter.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.myLabeledSprlitter.Location = new System.Drawing.Point(0, 349);
      this.myLabeledSprlitter.Name = "myLabeledSprlitter";
      this.myLabeledSprlitter.Size = new System.Drawing.Size(616, 15);
      this.myLabeledSprlitter.TabIndex = 2;
      this.myLabeledSprlitter.TabStop = false;
// 
// myLabeledSprlitter.Label
// 
      this.myLabeledSprlitter.Label.Text = "Called functions:";
      this.myLabeledSprlitter.Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.myLabeledSprlitter.Label.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.myLabeledSprlitter.Label.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.myLabeledSprlitter.Label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
// 
// PlainViewControl
// 
      this.ClientSize = new System.Drawing.Size(608, 414);
      this.Controls.Add(this.myFunctionInfoListControl);
      this.Controls.Add(this.myLabeledSprlitter);
      this.Controls.Add(this.myCalleeInfoListControl);
      this.Name = "PlainViewControl";
      ((System.ComponentModel.ISupportInitialize) (this.myFunctionInfoListControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize) (this.myCalleeInfoListControl)).EndInit();
      this.ResumeLayout(false);
    }
    /// <summary>
    /// SignatureChanged is raised before the callee list changes, so listeners that read Signature
    /// get the newly focused row. The callee source is then chosen and the bottom tree is rebuilt.
    /// </summary>
    private void OnFocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
    {
      if (this.SignatureChanged != null)
      {
        this.SignatureChanged(this, System.EventArgs.Empty);
      }
      if (this.myFunctionInfoListControl.FocusedNode != null)
      {
        // The focused node is cast without a check, so every node in the top list is expected to
        // be a DevExpressTreeNode.
        JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode node = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode) this.myFunctionInfoListControl.FocusedNode;
        FunctionInfo info = node.Data as FunctionInfo;
        // Example: a focused FunctionInfo whose signature was collapsed via
        // ChangeCollapsingOfCallees is in the set, so Function becomes null and the label goes
        // back to "Called functions:". A node whose Data is not a FunctionInfo gets the same
        // result.
        if (info != null && !this.myAtomicFunctions.Contains(info.FunctionSignature))
        {
          this.myCalleeList.Function = info;
        }
        else
        {
          this.myCalleeList.Function = null;
        }
        if (this.myCalleeList.Function != null)
        {
          // info is not null here, because Function is only non-null when it was just assigned
          // from info.
          this.myLabeledSprlitter.Label.Text = "Functions called by " + info.mySignature.QualifiedClassName + "." + info.mySignature.FunctionName;
        }
        else
        {
          this.myLabeledSprlitter.Label.Text = "Called functions:";
        }
      }
      else
      {
        this.myCalleeList.Function = null;
      }
      // The callee tree is rebuilt from the new Function, repainted and rebuilt once more.
      this.myCalleeTreeBuilder.UpdateAll();
      this.myCalleeInfoListControl.Invalidate();
      this.myCalleeInfoListControl.InvalidateNodes();
      this.myCalleeTreeBuilder.UpdateAll();
    }
    private void OnDoubleClick(object sender, System.EventArgs e)
    {
    }
    public override string ToString()
    {
      return "Plain View";
    }
    /// <summary>
    /// Answers action-management queries. While the callee list has focus, signature helper
    /// requests are served from its top-level rows. Text and XML tree requests return this whatever
    /// has focus, and their presenters always read the function list. Collapse and uncollapse
    /// providers are offered only while the top list has focus.
    /// </summary>
    public object GetData(JetBrains.MelbeTra.ActionManagement.IDataConstant dataConstant)
    {
      if (this.myCalleeInfoListControl.Focused)
      {
        if (dataConstant == DataConstants.SIGNATURE_HELPER_AVAILABLE)
        {
          return true;
        }
        if (dataConstant == DataConstants.SIGNATURE_HELPER)
        {
          System.Collections.ArrayList signaturesList = new System.Collections.ArrayList();
          // Only the direct children of the callee root are collected; when no function is shown
          // this list can be empty.
          System.Collections.ICollection children = this.CalleeTreeStructure.GetChildren(this.CalleeTreeStructure.Root);
          // Each child is cast to InfoContainer, so a child of any other type would throw here.
          foreach (InfoContainer o in children)
          {
            signaturesList.Add(o.FunctionSignature);
          }
          return new JetBrains.dotTrace.SnapShotTree.AvailableSignaturesStub(signaturesList);
        }
      }
      if (dataConstant == DataConstants.TEXT_TREE)
      {
        return this;
      }
      if (dataConstant == DataConstants.XML_TREE)
      {
        return this;
      }
      if (dataConstant == DataConstants.FIND_BY_SIGNATURE_PROVIDER)
      {
        // The navigator of whichever list has focus is returned. The callee navigator is returned
        // only when the callee root can have children, and with neither list focused the method
        // ends with null.
        if (this.myFunctionInfoListControl.Focused)
        {
          return this.myFunctionTreeViewNavigator;
        }
        else if (this.myCalleeInfoListControl.Focused && this.CalleeTreeStructure.CanHaveChildren(this.CalleeTreeStructure.Root))
        {
          return this.myCalleeTreeViewNavigator;
        }
      }
      else if (this.myFunctionInfoListControl.Focused)
      {
        if (dataConstant == DataConstants.COLLAPSE_CALLEES_PROVIDER)
        {
          if (this.myFunctionInfoListControl.FocusedNode != null)
          {
            JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode node = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode) this.myFunctionInfoListControl.FocusedNode;
            if (node.Data is FunctionInfo)
            {
              FunctionInfo info = (FunctionInfo) node.Data;
              JetBrains.dotTrace.SnapShotTree.FunctionSignature sig = info.mySignature;
              // Example: a focused function that calls nothing has an empty
              // Sig2CalleeFunctionInfo, so collapsing is not offered; an already collapsed one is
              // offered only for uncollapsing.
              if (info.Sig2CalleeFunctionInfo.Count == 0 || this.myAtomicFunctions.Contains(sig))
              {
                return null;
              }
              return this;
            }
          }
        }
        else if (dataConstant == DataConstants.UNCOLLAPSE_CALLEES_PROVIDER && this.myFunctionInfoListControl.FocusedNode != null)
        {
          JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode node = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode) this.myFunctionInfoListControl.FocusedNode;
          if (node.Data is FunctionInfo)
          {
            JetBrains.dotTrace.SnapShotTree.FunctionSignature sig = ((FunctionInfo) node.Data).mySignature;
            // Uncollapse is offered exactly when the signature is in the atomic set, the reverse
            // of the collapse check above.
            if (this.myAtomicFunctions.Contains(sig))
            {
              return this;
            }
            else
            {
              return null;
            }
          }
        }
      }
      return null;
    }
    private void MyOnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // The keyboard context-menu key opens the "ViewControlsContextMenu" group at the focused row
      // of the top list, which is not the group opened by a right mouse click.
      if (e.KeyCode == System.Windows.Forms.Keys.Apps)
      {
        JetBrains.MelbeTra.ActionManagement.IActionGroup actionGroup = (JetBrains.MelbeTra.ActionManagement.IActionGroup) JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.GetAction("ViewControlsContextMenu");
        System.Drawing.Point rightClickPoint = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControlHelper.GetFocusedPoint(this.myFunctionInfoListControl);
        JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.ShowContextMenu(actionGroup, this, this.PointToScreen(rightClickPoint));
      }
    }
    /// <summary>
    /// Used by both lists. The clicked list is focused before the menu opens, because GetData picks
    /// its providers by which list has focus when the menu's actions query it.
    /// </summary>
    private void ShowFunctionListContexMenu(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Right)
      {
        ((System.Windows.Forms.Control) sender).Focus();
        JetBrains.MelbeTra.ActionManagement.IActionGroup actionGroup = (JetBrains.MelbeTra.ActionManagement.IActionGroup) JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.GetAction("PlainViewControlContextMenu");
        JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.ShowContextMenu(actionGroup, this, ((System.Windows.Forms.Control) sender).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
      }
    }
    /// <summary>
    /// Toggles the focused function's signature in the atomic set, which is what the collapse and
    /// uncollapse providers from GetData lead to. Nodes that are not FunctionInfo and a null focus
    /// do nothing.
    /// </summary>
    public void ChangeCollapsingOfCallees()
    {
      if (this.myFunctionInfoListControl.FocusedNode != null)
      {
        JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode node = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode) this.myFunctionInfoListControl.FocusedNode;
        if (node.Data is FunctionInfo)
        {
          JetBrains.dotTrace.SnapShotTree.FunctionSignature sig = ((FunctionInfo) node.Data).mySignature;
          if (this.myAtomicFunctions.Contains(sig))
          {
            this.myAtomicFunctions.Remove(sig);
          }
          else
          {
            this.myAtomicFunctions.Add(sig);
          }
          // Needed because the collection reads the shared set only when it recalculates; without
          // this both trees would still show the old grouping.
          this.myFunctionInfoCollection.ReCalculate();
          this.myFunTreeBuilder.UpdateAll();
          this.myCalleeTreeBuilder.UpdateAll();
          // The node found before the rebuild is focused again and keyboard focus goes back to the
          // top list.
          this.myFunctionInfoListControl.FocusNode(node);
          this.myFunctionInfoListControl.Focus();
        }
      }
    }
    /// <summary>
    /// Raised on every change of the focused row of the top list, including a change to no row.
    /// </summary>
    public event System.EventHandler SignatureChanged;
    /// <summary>
    /// Focused rows may carry a SnapshotMetaNode or a FunctionInfo; no focus or any other data
    /// yields null.
    /// </summary>
    public JetBrains.dotTrace.SnapShotTree.FunctionSignature Signature
    {
      get
      {
        JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode node = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode) this.myFunctionInfoListControl.FocusedNode;
        if (node == null)
        {
          return null;
        }
        if (node.Data is JetBrains.dotTrace.SnapShotTree.SnapshotMetaNode)
        {
          return ((JetBrains.dotTrace.SnapShotTree.SnapshotMetaNode) node.Data).ProfData.Signature;
        }
        FunctionInfo info = node.Data as FunctionInfo;
        if (info != null)
        {
          return info.mySignature;
        }
        return null;
      }
    }
    public JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeStructure TreeStructure
    {
      get
      {
        return this.myFunctionList;
      }
    }
    public JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeStructure CalleeTreeStructure
    {
      get
      {
        return this.myCalleeList;
      }
    }
    /// <summary>
    /// A new presenter over the function list is made on each read; the callee list is never
    /// exported.
    /// </summary>
    public global::Utils.TreeHelper.ITreeTextPresenter TextTreePresenter
    {
      get
      {
        return new TextPresenter(this.myFunctionList);
      }
    }
    public global::Utils.TreeHelper.IXMLTreePresenter XMLTreePresenter
    {
      get
      {
        return new XmlTreePresenter(this.myFunctionList);
      }
    }
    /// <summary>
    /// The recalculation runs on the caller's thread and reports through i. Both tree rebuilds are
    /// sent through Invoke so they run on the control's thread. The filter is read from
    /// FilterManager instead of newFilter. The marked-node containers of both lists are told their
    /// nodes may have changed.
    /// </summary>
    public void OnFilterChanged(JetBrains.dotTrace.SnapShotTree.ISnapshotNodeFilter newFilter, JetBrains.MelbeTra.Shell.Progress.IProgressIndicator i)
    {
      this.myFunctionInfoCollection.SSNodeFilter = JetBrains.dotTrace.Components.FilterManagement.FilterManager.Instance.SnapshotNodeFilter;
      this.myFunctionInfoCollection.ReCalculate(i);
      this.Invoke(new JetBrains.dotTrace.Utils.ControlHelper.ActionWithoutParams(this.myFunTreeBuilder.UpdateAll));
      this.Invoke(new JetBrains.dotTrace.Utils.ControlHelper.ActionWithoutParams(this.myCalleeTreeBuilder.UpdateAll));
      this.myFunctionInfoListControl.GetMarkedNodeContainer().RaiseMarkedNodesChanged();
      this.myCalleeInfoListControl.GetMarkedNodeContainer().RaiseMarkedNodesChanged();
    }
    public double FilterChangingPresumablyTime
    {
      get
      {
        return 116.0D;
      }
    }
    /// <summary>
    /// First full calculation with the current filter, followed by a fill of both trees; it does
    /// the same steps as OnFilterChanged but without progress reporting or Invoke.
    /// </summary>
    public override void LazyInit()
    {
      this.myFunctionInfoCollection.SSNodeFilter = JetBrains.dotTrace.Components.FilterManagement.FilterManager.Instance.SnapshotNodeFilter;
      this.myFunctionInfoCollection.ReCalculate();
      this.myFunTreeBuilder.UpdateAll();
      this.myCalleeTreeBuilder.UpdateAll();
    }
    public JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl DevExpressTreeControl
    {
      get
      {
        return this.myFunctionInfoListControl;
      }
    }
    public JetBrains.dotTrace.Controls.TreeViewWithFindModel.IProfilerTreePresenter DevExpressTreePresenter
    {
      get
      {
        return this.myFunctionListPresenter;
      }
    }
    /// <summary>
    /// Only the top list's marked nodes are exposed; marks in the callee list are not reported
    /// here.
    /// </summary>
    public JetBrains.dotTrace.Controls.TreeViewWithFindModel.IMarkedNodeContainer GetMarkedNodeContainer()
    {
      return this.myFunctionInfoListControl.GetMarkedNodeContainer();
    }
    /// <summary>
    /// The navigator's status is shown only while at least one node of the top list is marked;
    /// otherwise the text is empty.
    /// </summary>
    public string Status
    {
      get
      {
        if (this.GetMarkedNodeContainer().GetMarkedNodes().Count != 0)
        {
          return this.myFunctionTreeViewNavigator.Status;
        }
        else
        {
          return string.Empty;
        }
      }
    }
    private System.Drawing.Rectangle ScreenBounds(System.Windows.Forms.Control c)
    {
      return new System.Drawing.Rectangle(c.PointToScreen(new System.Drawing.Point(this.Bounds.X, this.Bounds.Y)), new System.Drawing.Size(c.PointToScreen(new System.Drawing.Point(this.Bounds.Width, this.Bounds.Height))));
    }
    /// <summary>
    /// point is in screen coordinates. The top list is tested first, then the callee list, and the
    /// column Name set in InitializeComponent picks the text. Callee texts count only calls from
    /// the function selected on top. A hit outside a cell, or on an unknown column, falls through
    /// to the next list and finally to null.
    /// </summary>
    public JetBrains.MelbeTra.CommonControls.ITooltipInfo GetTooltip(System.Drawing.Point point)
    {
      DevExpress.XtraTreeList.TreeListHitInfo hitInfo;
      System.Drawing.Rectangle bounds = this.ScreenBounds(this.myFunctionInfoListControl);
      if (bounds.Contains(point))
      {
        hitInfo = this.myFunctionInfoListControl.GetHitInfo(this.myFunctionInfoListControl.PointToClient(point));
        if (hitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
        {
          switch (hitInfo.Column.Name)
          {
            case "Signature":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Signature of function", new System.Drawing.Region(hitInfo.Bounds));
            case "Time":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total time consumed by all non recursive calls to this function", new System.Drawing.Region(hitInfo.Bounds));
            case "OwnTime":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total own time consumed by all calls to this function", new System.Drawing.Region(hitInfo.Bounds));
            case "Calls":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total number of calls to this function", new System.Drawing.Region(hitInfo.Bounds));
            case "RecCalls":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total number of recursive calls to this function", new System.Drawing.Region(hitInfo.Bounds));
          }
        }
      }
      bounds = this.ScreenBounds(this.myCalleeInfoListControl);
      if (bounds.Contains(point))
      {
        hitInfo = this.myCalleeInfoListControl.GetHitInfo(this.myCalleeInfoListControl.PointToClient(point));
        if (hitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
        {
          switch (hitInfo.Column.Name)
          {
            case "Signature":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Signature of function", new System.Drawing.Region(hitInfo.Bounds));
            case "Time":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total time consumed by all non recursive calls to this function from function selected on top", new System.Drawing.Region(hitInfo.Bounds));
            case "OwnTime":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total own time consumed by all calls to this function from function selected on top", new System.Drawing.Region(hitInfo.Bounds));
            case "Calls":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total number of calls to this function from function selected on top", new System.Drawing.Region(hitInfo.Bounds));
            case "RecCalls":
              return new JetBrains.MelbeTra.CommonControls.ToolTipInfo("Total number of recursive calls to this function from function selected on top", new System.Drawing.Region(hitInfo.Bounds));
          }
        }
      }
      return null;
    }
    /// <summary>
    /// The interface's Invoke is forwarded to Control.Invoke, so delegates passed through
    /// ITreeViewControl run on the control's thread.
    /// </summary>
    object JetBrains.dotTrace.Controls.TreeViewWithFindModel.ITreeViewControl.Invoke(System.Delegate method)
    {
      return base.Invoke(method);
    }
  }
}
