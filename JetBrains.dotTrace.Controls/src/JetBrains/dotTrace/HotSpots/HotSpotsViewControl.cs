#if MELBETRA

using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.Util;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SourcePreview;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Utils.AsyncTreeSupprot;
using JetBrains.dotTrace.Utils.ControlHelper;
using JetBrains.dotTrace.Utils.ControlUpdater;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.dotTrace.Controls;
using JetBrains.dotTrace.Controls.HotSpots;
using JetBrains.dotTrace.Components.FilterManagement;

using JetBrains.MelbeTra.Shell.Progress;
using Utils.TreeHelper;
namespace JetBrains.dotTrace.HotSpots {
  /// <summary>
  /// Control that shows profiler data in Hot Spots view.
  /// </summary>
  public class HotSpotsViewControl: ControlWithLazyInitingBase,IDataProvider, ITextTree, IXMLTree, ISignatureContainer, IFilterListenerControl, IMergedNodeProvider, IASyncControl {

    #region fields for TreeBuilder
    protected AbstractTreeBuilder myTreeBuilder;  
    protected JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl myDevExpressTreeControl;
    protected DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
    protected HotSpotsTreeStructure myHotSpotsTreeStructure;
    protected HotSpotsTreePresenter myHotSpotsTreePresenter;
    private TreeStructureWithAsyncNodes myAsyncTreeStructure;
    #endregion //fields
    
    public JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl DevExpressTreeControl {
      get{ return myDevExpressTreeControl;}
    }
    
    private SnapshotMetaNode myRoot;

    #region Component Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public HotSpotsViewControl(SnapshotMetaNode roots) {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      myRoot = roots;

      //setting properties
      myDevExpressTreeControl.RootNodeVisible = false;
      myDevExpressTreeControl.MouseUp += new MouseEventHandler(this.OnMouseUp);
      myDevExpressTreeControl.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.OnFocusedNodeChanged);
      myDevExpressTreeControl.KeyDown += new KeyEventHandler(this.MyOnKeyDown);
      //important because a font can be changed
      myDevExpressTreeControl.RowHeight = SystemInformation.MenuFont.Height + 2;


      myHotSpotsTreeStructure = new HotSpotsTreeStructure ();
      Enabled = false;

      FilterChangedEventHelper.SubscribeControl(this);
      myHotSpotsTreeStructure.HotSpotsCollection = HotSpotsCalculator.GetEmptyCollectionStub();
      myHotSpotsTreePresenter = new HotSpotsTreePresenter(myHotSpotsTreeStructure, myRoot.ProfData.Time);
      myAsyncTreeStructure = new TreeStructureWithAsyncNodes(myHotSpotsTreeStructure, myDevExpressTreeControl);
     
      myTreeBuilder = 
        new AbstractTreeBuilder(
          myDevExpressTreeControl, 
          myAsyncTreeStructure, new TreePresenterWithAsyncNodes(
            myHotSpotsTreePresenter,myDevExpressTreeControl));

    //We need to show only hotspot nodes and its children
    myDevExpressTreeControl.CntrShiftNodeFilter = this.XPDevExpressNodeFilter;
    
      myTreeBuilder.UpdateAll();
      GotFocus +=new EventHandler(MyOnGotFocus);
      myAsyncTreeStructure.Asynchronously = true;
    }

    private bool XPDevExpressNodeFilter(TreeListNode node) {
      return myHotSpotsTreePresenter.IsRatioImaged((DevExpressTreeNode)node)
        || !myHotSpotsTreeStructure.CanHaveChildren(node.Data );
    }

    private void MyOnGotFocus(object sender, EventArgs e)
    {
      myDevExpressTreeControl.Focus();
    }



    private void MyOnKeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Apps) {
        IActionGroup group = (IActionGroup)ActionManager.Instance.GetAction("ViewControlsContextMenu");      
        System.Drawing.Point point2 = DevExpressTreeControlHelper.GetFocusedPoint(myDevExpressTreeControl);
        ActionManager.Instance.ShowContextMenu(group, this, PointToScreen(point2));
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    } 


    /// <summary>
    /// This method does not generated be Designer, it just calls
    /// InitializeComponent().
    /// For internal usage only.
    /// </summary>
    protected void ProcessInitializeComponent() {
      InitializeComponent();
    }

    

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.myDevExpressTreeControl = new JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl();
      this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this.myDevExpressTreeControl)).BeginInit();
      this.SuspendLayout();
      // 
      // myDevExpressTreeControl
      // 
      this.myDevExpressTreeControl.BackColor = System.Drawing.SystemColors.Control;
      this.myDevExpressTreeControl.Cursor = System.Windows.Forms.Cursors.Default;
      this.myDevExpressTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myDevExpressTreeControl.IndicatorWidth = 11;
      this.myDevExpressTreeControl.Location = new System.Drawing.Point(0, 0);
      this.myDevExpressTreeControl.Name = "myDevExpressTreeControl";
      this.myDevExpressTreeControl.RowHeight = 16;
      this.myDevExpressTreeControl.Size = new System.Drawing.Size(150, 150);
      this.myDevExpressTreeControl.TabIndex = 0;
      this.myDevExpressTreeControl.Text = "treeList1";
      // 
      // treeListColumn1
      // 
      this.treeListColumn1.Caption = "treeListColumn1";
      this.treeListColumn1.FieldName = "treeListColumn1";
      this.treeListColumn1.Name = "treeListColumn1";
      this.treeListColumn1.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(36));
      this.treeListColumn1.VisibleIndex = 0;
      this.treeListColumn1.Width = 200;
      // 
      // MyTreeViewControl
      // 
      this.Controls.Add(this.myDevExpressTreeControl);
      this.Name = "MyTreeViewControl";
      ((System.ComponentModel.ISupportInitialize)(this.myDevExpressTreeControl)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion



    #region IDataProvider Members

    public object GetData(IDataConstant dataConstant) {
      if (dataConstant == DataConstants.MERGED_NODE_PROVIDER)
        return this;
      else if (dataConstant == DataConstants.XML_TREE)
        return this;
      else if (dataConstant == DataConstants.TEXT_TREE)
        return this;
      else
        return null;
    }

    #endregion //IDataProvider members

    private void OnMouseUp(object sender,System.Windows.Forms.MouseEventArgs e) {
      if(e.Button == MouseButtons.Right ) {
        IActionGroup group = (IActionGroup)ActionManager.Instance.GetAction("ViewControlsContextMenu");      
        ActionManager.Instance.ShowContextMenu(group, this, this.PointToScreen( new System.Drawing.Point( e.X, e.Y ) ) );
      }
    }

    public override string ToString() {
      return "Hot Spots";
    }
    
    private void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e) {
      if(SignatureChanged != null)
        SignatureChanged(this,EventArgs.Empty);
    }
    public event EventHandler SignatureChanged;

    public FunctionSignature Signature {
      get {
        DevExpressTreeNode node1 = myDevExpressTreeControl.FocusedNode as DevExpressTreeNode;
        if(node1 == null)
          return null;

        SnapshotMetaNode treeNode = node1.Data as SnapshotMetaNode;
        if(treeNode == null)
          return null;
        return treeNode.ProfData.Signature;
      }
    }





    public IAbstractTreeStructure TreeStructure {
      get{return myHotSpotsTreeStructure;}
    }

    public IXMLTreePresenter XMLTreePresenter {
      get {
        return new XmlTreePresenter(myHotSpotsTreeStructure);
      }
    }
    public ITreeTextPresenter TextTreePresenter {
      get {
        return myHotSpotsTreePresenter;
      }
    }

    public void OnFilterChanged(ISnapshotNodeFilter newFilter, IProgressIndicator i) {
      HotSpotsCalculator hcalc = new HotSpotsCalculator(myRoot,
        FilterManager.Instance.SnapshotNodeFilter, 50, i);
      myHotSpotsTreeStructure.HotSpotsCollection = hcalc.GetHotSpotsCollection();
      myHotSpotsTreeStructure.TimeInRoot = myRoot.ProfData.Time;
      myHotSpotsTreePresenter.UpdateWithNewHotSpotTreeStructure(myRoot.ProfData.Time);
      Invoke(new ActionWithoutParams(myTreeBuilder.UpdateAll));
    }
    public double FilterChangingPresumablyTime {
      get { return 57; }
    }

    public override void LazyInit() {
      HotSpotsCalculator hcalc = new HotSpotsCalculator(myRoot,
        FilterManager.Instance.SnapshotNodeFilter, 50);
      myHotSpotsTreeStructure.HotSpotsCollection = hcalc.GetHotSpotsCollection();
      myHotSpotsTreeStructure.TimeInRoot = myRoot.ProfData.Time;
      myHotSpotsTreePresenter.UpdateWithNewHotSpotTreeStructure(myRoot.ProfData.Time);
      myTreeBuilder.UpdateAll();
    }

    public SnapshotMetaNode GetMergedNode() {
      DevExpressTreeNode devNode = (DevExpressTreeNode)myDevExpressTreeControl.FocusedNode;
      if(devNode == null)
        throw new InternalErrorException("node != null");
      return (SnapshotMetaNode)devNode.Data;
    }

    public bool MergedNodeExist {
      get {
        return myDevExpressTreeControl.FocusedNode != null;
      }
    }

    public bool AsynchronouslyTree {
      get { return myAsyncTreeStructure.Asynchronously;}
      set { myAsyncTreeStructure.Asynchronously = value; }
    }
  }
}
#endif
