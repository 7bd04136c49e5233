/*
 * Shows a profiler call tree in a Windows Forms control that hosts a DevExpress tree list, with
 * the tree rooted at one snapshot node. The constructor builds the tree structure and the
 * presenter, then a builder over both, gives the builder back to the presenter, and fills the tree
 * once. Most of what the control offers to the rest of the program is keyed off the focused row:
 * the current signature, single and merged node lookups, and the context menu position. When a
 * filter changes, the tree is rebuilt on the UI thread through Invoke and the marked-node
 * listeners are told afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SourcePreview;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.Components;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using Utils.TreeHelper;
using EventHandler=System.EventHandler;


namespace JetBrains.dotTrace.Controls.CalleeTree
{
  public class CalleeTreeViewControl : System.Windows.Forms.Control, ITreeViewControl, ITextTree, IXMLTree, IDataProvider, IMarkedNodeProvider, ISignatureContainer, IStatusProvider, IFilterListenerControl, JetBrains.dotTrace.Utils.ControlUpdater.IObjectWithEnablingState, IMergedNodeProvider, ISingleNodeProvider
  {
    
    public DevExpressTreeControl DevExpressTreeControl{get{return myDevExpressTreeControl;}}
    public IAbstractTreeStructure TreeStructure
    {
      get
      {
        return myCalleeTreeStructure;
      }
    }
    /// <summary>
    /// A new presenter is built on each access, so the root time it formats against is read at that
    /// moment.
    /// </summary>
    public ITreeTextPresenter TextTreePresenter
    {
      get 
      {
        return new TreeTextPresenter(myCalleeTreeStructure);
      }
    }
    public IXMLTreePresenter XMLTreePresenter
    {
      get
      {
        return new XMLTreePresenter(myCalleeTreeStructure);
      }
    }
    /// <summary>
    /// Reflects the rootVisible constructor argument unless the tree control's setting is changed
    /// later.
    /// </summary>
    public bool ViewRoot
    {
      get 
      {
        return  myDevExpressTreeControl.RootNodeVisible;
      }
    }
    /// <summary>
    /// The same presenter object is also exposed under its concrete type by CalleeTreePresenter.
    /// </summary>
    public IProfilerTreePresenter DevExpressTreePresenter
    {
      get
      {
        return myCalleeTreePresenter;
      }
    }
    public CalleeTreePresenter CalleeTreePresenter
    {
      get
      {
        return myCalleeTreePresenter;
      }
    }
    
    
    protected AbstractTreeBuilder myAbstractTreeBuilder;
    protected DevExpressTreeControl myDevExpressTreeControl;
    protected CalleeTreeStructure myCalleeTreeStructure;
    protected CalleeTreePresenter myCalleeTreePresenter;
    
    /// <summary>
    /// Both helpers take this control and are created only after the tree has been filled once.
    /// </summary>
    private TreeViewNavigator myTreeViewNavigator;
    private IMarkedNodeContainer myMarkedNodeContainer;    

    /// <summary>
    /// Convenience constructor that shows the root node.
    /// </summary>
    public CalleeTreeViewControl(SnapshotMetaNode root):this(root, true) {}

    private System.ComponentModel.Container components = null;

    public CalleeTreeViewControl(SnapshotMetaNode root, bool rootVisible)
    {
      // Must run first: it creates myDevExpressTreeControl, which every following line wires up.
      InitializeComponent();
      Name = "Call Tree";

      myDevExpressTreeControl.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(OnExpand);

      myDevExpressTreeControl.RootNodeVisible = rootVisible;
      myCalleeTreeStructure = new CalleeTreeStructure(root);
      myCalleeTreePresenter = new CalleeTreePresenter(myCalleeTreeStructure);
      myAbstractTreeBuilder = new AbstractTreeBuilder(myDevExpressTreeControl, myCalleeTreeStructure, myCalleeTreePresenter);
      // The presenter and the builder refer to each other, so the presenter's link can only be set
      // after the builder exists.
      myCalleeTreePresenter.myAbstractTreeBuilder = myAbstractTreeBuilder;
      myAbstractTreeBuilder.UpdateAll();

      // One predicate keeps nodes the global snapshot filter reports as Included, and the other
      // keeps nodes the presenter draws with a ratio image or a clock.
      this.myDevExpressTreeControl.CntrNodeFilter = new DevExpressTreeControl.NodeFilterPredicate(DevExpressNodeFilter);
      this.myDevExpressTreeControl.CntrShiftNodeFilter = new DevExpressTreeControl.NodeFilterPredicate(XPDevExpressNodeFilter);
      
      this.myTreeViewNavigator = new TreeViewNavigator(this);
      this.myMarkedNodeContainer = new MarkedNodeContainer(this);
      
      this.myDevExpressTreeControl.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(OnFocusedNodeChanged);
      this.myDevExpressTreeControl.MouseUp += new MouseEventHandler(OnMouseUp);
      this.myDevExpressTreeControl.KeyDown += new KeyEventHandler(MyOnKeyDown);
      
      // Focus given to this wrapper is passed on to the inner tree so that keyboard input reaches
      // the rows.
      this.GotFocus += new EventHandler(MyOnGotFocus);
      
      // Registers for filter changes, which arrive through OnFilterChanged.
      FilterChangedEventHelper.SubscribeControl(this);
    }
    
    private void OnExpand(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
    {
    }

    private bool DevExpressNodeFilter(TreeListNode node)
    {
      // The cast relies on every row's Data being a SnapshotMetaNode.
      return FilterManager.Instance.SnapshotNodeFilter.Match((SnapshotMetaNode)node.Data) == FilterResult.Included;
    }

    private bool XPDevExpressNodeFilter(TreeListNode node)
    {
      return myCalleeTreePresenter.IsRatioImaged(node) || myCalleeTreePresenter.IsNodeWithClock(node);
    }

    
    private void MyOnGotFocus(object sender, System.EventArgs e)
    {
      myDevExpressTreeControl.Focus();
    }

    
    
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        myDevExpressTreeControl.Dispose();
        
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
      this.myDevExpressTreeControl = new DevExpressTreeControl();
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
      this.Controls.Add(this.myDevExpressTreeControl);
      this.Name = "CalleeTreeViewControl";
      ((System.ComponentModel.ISupportInitialize)(this.myDevExpressTreeControl)).EndInit();
      this.ResumeLayout(false);
    }



    #region ISignatureContainer

    public event EventHandler SignatureChanged;

    private void OnFocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
    {
      // Raised on every focus move, including a move to no row at all, so handlers must accept a
      // null Signature.
      if(SignatureChanged != null)
      {
        SignatureChanged(this, EventArgs.Empty);
      }
    }

    public FunctionSignature Signature
    {
      get 
      {
        // Gives null when no row is focused or the focused row has no data.
        TreeListNode node = myDevExpressTreeControl.FocusedNode;
        if(node == null)
        {
          return null;
        }
        SnapshotMetaNode snapNode = (SnapshotMetaNode)node.Data;
        
        if (snapNode == null)
          return null;

        return snapNode.ProfData.Signature;
      }
    }

    #endregion ISignatureContainer

    
    #region IDataProvider Members

    /// <summary>
    /// Constants are compared by reference. The control answers four of them with itself because it
    /// implements the matching interfaces, and any unknown constant gives null.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if(dataConstant == DataConstants.MERGED_NODE_PROVIDER)
      {
        return this;
      }
      if(dataConstant == DataConstants.SINGLE_NODE_PROVIDER)
      {
        return this;
      }
      if (dataConstant == DataConstants.ROOT_SSNODE_COLLECTION)
      {
        return this.TreeStructure.Root;
      }
      if(dataConstant == DataConstants.FIND_BY_SIGNATURE_PROVIDER)
      {
        return myTreeViewNavigator;
      }
      if(dataConstant == DataConstants.TEXT_TREE)
      {
        return this;
      }
      if(dataConstant == DataConstants.XML_TREE)
      {
        return this;
      }
      return null;
    }

    #endregion

    private void OnMouseUp(object sender, MouseEventArgs e)
    {
      // e.X and e.Y are relative to the inner tree, and converting them with this control's
      // PointToScreen gives the right spot because the tree is docked to fill this control from
      // (0,0).
      if (e.Button == MouseButtons.Right)
      {
        IActionGroup actionGroup = (IActionGroup)ActionManager.Instance.GetAction("ViewControlsContextMenu");
        ActionManager.Instance.ShowContextMenu(actionGroup, this, PointToScreen(new Point(e.X, e.Y)));
      }
    }
    
    private void MyOnKeyDown(object sender, KeyEventArgs e)
    {
      // The Apps (menu) key opens the same context menu, anchored at the focused row instead of
      // the mouse.
      if(e.KeyCode == Keys.Apps)
      {
        IActionGroup actionGroup = (IActionGroup)ActionManager.Instance.GetAction("ViewControlsContextMenu");
        Point focusedPoint = DevExpressTreeControlHelper.GetFocusedPoint(myDevExpressTreeControl);
        ActionManager.Instance.ShowContextMenu(actionGroup, this, PointToScreen(focusedPoint));
      }
    }

    public override string ToString()
    {
      return this.Name;
    }

    #region Implementation of ISingleNodeProvider
    /// <summary>
    /// Throws when nothing is focused, so callers are expected to check SingleNodeExist first.
    /// </summary>
    public SnapshotMetaNode GetSingleNode()
    {
      TreeListNode node = myDevExpressTreeControl.FocusedNode;
      if (node == null)
      {
        throw new InternalErrorException("node != null");
      }
      return (SnapshotMetaNode) node.Data;
    }

    #endregion

    #region Implementation of IMergedNodeProvider
    /// <summary>
    /// Gathers the occurrences of the focused function's signature that
    /// GetRootestNodesBySignatureInSubTree returns under this tree's root, and wraps them in one
    /// merged SnapshotMetaNode. Throws when no row is focused.
    /// </summary>
    public SnapshotMetaNode GetMergedNode()
    {
      SSNodeHelper helper = SnapshotManager.Instance.SSNodeHelper;
      TreeListNode node = myDevExpressTreeControl.FocusedNode;
      if (node == null)
      {
        throw new InternalErrorException("node != null");
      }
      SnapshotMetaNode snapshotMetaNode = (SnapshotMetaNode)node.Data;
      SnapshotMetaNode subTreeRoot = (SnapshotMetaNode)myCalleeTreeStructure.Root;
      FunctionSignature signature = snapshotMetaNode.ProfData.Signature;

      ICollection subTreeMetaNodesBySignature = helper.GetRootestNodesBySignatureInSubTree(signature, subTreeRoot);

      return new SnapshotMetaNode(subTreeMetaNodesBySignature);
    }


    public bool MergedNodeExist
    {
      get
      {
        return myDevExpressTreeControl.FocusedNode != null;
      }
    }

    public bool SingleNodeExist
    {
      get
      {
        return myDevExpressTreeControl.FocusedNode != null;
      }
    }
    #endregion Implementation of IMergedNodeProvider

    public IMarkedNodeContainer GetMarkedNodeContainer()
    {
      return myMarkedNodeContainer;
    }

    #region Implementation of IStatusProvider
    /// <summary>
    /// Holds the navigator's find message only while some node is marked, and is empty otherwise.
    /// </summary>
    public string Status
    {
      get
      {
        string status = "";

        if (this.GetMarkedNodeContainer().GetMarkedNodes().Count > 0)
        {
          status += this.myTreeViewNavigator.Status;
        }
        return status;
      }
    }
    #endregion IStatusProvider Members

    
    #region IFilterListenerControl Members
    /// <summary>
    /// Can be called off the UI thread, so both steps go through Invoke, which waits for each to
    /// finish. The tree is rebuilt before marked-node listeners are notified, so they see the new
    /// rows. The progress indicator reports a single step.
    /// </summary>
    public void OnFilterChanged(ISnapshotNodeFilter newFilter, IProgressIndicator i)
    {
      i.Start(1);
      Invoke(new JetBrains.dotTrace.Utils.ControlHelper.ActionWithoutParams(myAbstractTreeBuilder.UpdateAll));
      Invoke(new JetBrains.dotTrace.Utils.ControlHelper.ActionWithoutParams(myMarkedNodeContainer.RaiseMarkedNodesChanged));
      i.Stop();
    }

    void OnFilterChangedInternal()
    {
    }

    /// <summary>
    /// A fixed estimate that the filter machinery can weigh against other listeners.
    /// </summary>
    public double FilterChangingPresumablyTime
    {
      get
      {
        return 1.0;
      }
    }
    #endregion


    #region Implementation of ITreeViewControl
    /// <summary>
    /// Lets find providers marshal their work onto the UI thread without knowing the concrete
    /// control type.
    /// </summary>
    object ITreeViewControl.Invoke(Delegate method)
    {
      return this.Invoke(method);
    }
    #endregion

    #region IObjectWithEnablingState Members

    bool JetBrains.dotTrace.Utils.ControlUpdater.IObjectWithEnablingState.Enabled
    {
      get
      {
        return base.Enabled;
      }
    }

    event EventHandler JetBrains.dotTrace.Utils.ControlUpdater.IObjectWithEnablingState.EnabledChanged
    {
      add
      {
        base.EnabledChanged += value;
      }
      remove
      {
        base.EnabledChanged -= value;
      }
    }

    #endregion
  }
}
