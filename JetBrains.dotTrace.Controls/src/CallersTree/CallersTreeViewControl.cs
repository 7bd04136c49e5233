/*
 * Shows the "Back Traces" view of a profiler snapshot: a user control hosting a DevExpress tree
 * list whose rows come from a CallersTreeStructure built over the given root meta node. The
 * constructor wires these together. The structure is wrapped for asynchronous loading, the
 * presenter formats rows, and an AbstractTreeBuilder fills the tree list from both. The control
 * then serves the focused node's signature, the merged and marked nodes, a signature navigator and
 * text and XML exports to the action system through GetData and its interface members. A right
 * click or the Apps key opens one shared context menu.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Utils.AsyncTreeSupprot;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.dotTrace.Utils.DevExpressHelper;

using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.dotTrace.CallersTree;

using DevExpressTreeControl = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl;

namespace JetBrains.dotTrace.Controls.CallersTree
{
	/// <summary>
	/// Summary description for CallersTreeViewControl.
	/// </summary>
	public class CallersTreeViewControl : UserControl, IAsyncTreeViewControl, ITreeViewControl, IASyncControl,
		JetBrains.MelbeTra.ActionManagement.IDataProvider, global::Utils.TreeHelper.ITextTree, global::Utils.TreeHelper.IXMLTree,
		JetBrains.dotTrace.SourcePreview.ISignatureContainer, JetBrains.dotTrace.Components.IStatusProvider,
		IMergedNodeProvider, IMarkedNodeProvider
	{
		/// <summary>
		/// Fills the tree list from the async-wrapped structure and presenter; UpdateAll on it
		/// performs the first population.
		/// </summary>
		protected AbstractTreeBuilder myTreeBuilder;
		protected DevExpressTreeControl myDevExpressTreeControl;

		protected CallersTreeStructure myCallersTreeStructure;
		protected CallersTreePresenter myCallersTreePresenter;
		private IMarkedNodeContainer myMarkedNodeContainer;

		TreeViewNavigator myTreeViewNavigator;

		AvailableSignaturesCalculator myAvailableSignaturesCalculator;
		private TreeStructureWithAsyncNodes myAsyncTreeStructure;

		public DevExpressTreeControl DevExpressTreeControl
		{
			get
			{
				return myDevExpressTreeControl;
			}
		}

		public IProfilerTreePresenter DevExpressTreePresenter
		{
			get
			{
				return myCallersTreePresenter;
			}
		}

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The steps run in a fixed order: InitializeComponent creates the tree list that every
		/// later line subscribes to or configures, and the builder needs the structure and
		/// presenter before UpdateAll.
		/// </summary>
		public CallersTreeViewControl(SnapshotMetaNode roots)
		{
			InitializeComponent();
			
			myAvailableSignaturesCalculator = new AvailableSignaturesCalculator(roots);

			myDevExpressTreeControl.FocusedNodeChanged += OnFocusedNodeChanged;
			myDevExpressTreeControl.MouseUp			   += OnMouseUp;
			((Control)myDevExpressTreeControl).KeyDown += MyOnKeyDown;

			// Replaces the designer's fixed 16-pixel row height with the menu font height plus 2,
			// so a 13-pixel font gives 15-pixel rows.
			myDevExpressTreeControl.RowHeight = SystemInformation.MenuFont.Height + 2;
			
			myCallersTreeStructure = new CallersTreeStructure(roots);
			myCallersTreePresenter = new CallersTreePresenter(myCallersTreeStructure);
			// The async wrapper and the presenter wrapper both receive the tree list, so rows can
			// be loaded and drawn through it.
			myAsyncTreeStructure   = new TreeStructureWithAsyncNodes(myCallersTreeStructure, myDevExpressTreeControl);

			myTreeBuilder = new AbstractTreeBuilder(myDevExpressTreeControl, myAsyncTreeStructure, 
              new TreePresenterWithAsyncNodes(myCallersTreePresenter, myDevExpressTreeControl));
  
			myTreeViewNavigator				= new TreeViewNavigator(this);
			myMarkedNodeContainer			= new MarkedNodeContainer(this);

			// The tree list consults this predicate for its Ctrl+Shift node filtering.
			myDevExpressTreeControl.CntrShiftNodeFilter = new DevExpressTreeControl.NodeFilterPredicate(XPDevExpressNodeFilter);
			myTreeBuilder.UpdateAll();

			GotFocus += MyOnGotFocus;

			// Asynchronous loading is switched on only after the first UpdateAll has already
			// filled the tree.
			myAsyncTreeStructure.Asynchronously = true;
		}

		/// <summary>
		/// Accepts a node when the presenter reports it as ratio-imaged, or when the structure says
		/// its data can have no children.
		/// </summary>
		private bool XPDevExpressNodeFilter(DevExpress.XtraTreeList.Nodes.TreeListNode node)
		{
			return myCallersTreePresenter.IsRatioImaged((DevExpressTreeNode)node) || !myCallersTreeStructure.CanHaveChildren(node.Data);
		}

		private void MyOnGotFocus(object sender, EventArgs e)
		{
			myDevExpressTreeControl.Focus();
		}

		public event EventHandler SignatureChanged;

		/// <summary>
		/// Null when nothing is focused or the focused row does not hold a SnapshotMetaNode.
		/// </summary>
		public FunctionSignature Signature 
		{
			get
			{
				DevExpressTreeNode node = myDevExpressTreeControl.FocusedNode as DevExpressTreeNode;
				if (node == null) return null;
				SnapshotMetaNode meta = node.Data as SnapshotMetaNode;
				if (meta == null) return null;
				return meta.ProfData.Signature;
			}
		}

		private void OnFocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			if (SignatureChanged != null)
			{
				SignatureChanged(this, EventArgs.Empty);
			}
		}

		public IAbstractTreeStructure TreeStructure
		{
			get
			{
				return myCallersTreeStructure;
			}
		}

		public global::Utils.TreeHelper.ITreeTextPresenter TextTreePresenter
		{
			get
			{
				return myCallersTreePresenter;
			}
		}

		/// <summary>
		/// Each read builds a new XmlTreePresenter, which takes its time format from the root's
		/// current time.
		/// </summary>
		public global::Utils.TreeHelper.IXMLTreePresenter XMLTreePresenter
		{
			get
			{
				return new XmlTreePresenter(myCallersTreeStructure);
			}
		}

		/// <summary>
		/// The action system asks for data by constant. This control answers with itself for the
		/// merged node, text tree and XML tree requests, and with the calculator's signature list
		/// or the navigator for the other two. It returns null for any other constant.
		/// </summary>
		public object GetData(JetBrains.MelbeTra.ActionManagement.IDataConstant dataConstant)
		{
			if (dataConstant == DataConstants.MERGED_NODE_PROVIDER)
			{
				return this;
			}
            
			if (dataConstant == DataConstants.SIGNATURE_HELPER)
			{
				return myAvailableSignaturesCalculator.AvailableSignatures;
			}

			if (dataConstant == DataConstants.FIND_BY_SIGNATURE_PROVIDER)
			{
				return myTreeViewNavigator;
			}

			if (dataConstant == DataConstants.TEXT_TREE)
			{
				return this;
			}
			if (dataConstant == DataConstants.XML_TREE)
			{
				return this;
			}
			return null;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The Apps key opens the same context menu as a right click, placed at the focused row's
		/// point converted to screen coordinates.
		/// </summary>
		private void MyOnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
			{
				JetBrains.MelbeTra.ActionManagement.IActionGroup group = (JetBrains.MelbeTra.ActionManagement.IActionGroup) JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.GetAction("ViewControlsContextMenu");
				Point focusedPoint = DevExpressTreeControlHelper.GetFocusedPoint(myDevExpressTreeControl);
				JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.ShowContextMenu(group, this, PointToScreen(focusedPoint));
			}
		}

		private void InitializeComponent()
		{
			myDevExpressTreeControl = new DevExpressTreeControl();
			myDevExpressTreeControl.BeginInit();
			this.SuspendLayout();
			// myDevExpressTreeControl
			// 
			this.myDevExpressTreeControl.BackColor = SystemColors.Control;
			this.myDevExpressTreeControl.Cursor = Cursors.Default;
			this.myDevExpressTreeControl.Dock = DockStyle.Fill;
			this.myDevExpressTreeControl.IndicatorWidth = 11;
			this.myDevExpressTreeControl.Location = new Point(0, 0);
			this.myDevExpressTreeControl.Name = "myDevExpressTreeControl";
			this.myDevExpressTreeControl.RowHeight = 16;
			this.myDevExpressTreeControl.Size = new Size(150, 150);
			this.myDevExpressTreeControl.TabIndex = 0;
			this.myDevExpressTreeControl.Text = "treeList1";
			this.myDevExpressTreeControl.ViewOptions = (DevExpress.XtraTreeList.ViewOptionsFlags)516;
			// 
			// MyTreeViewControl
			// 
			this.Controls.Add(myDevExpressTreeControl);
			this.Name = "MyTreeViewControl";
			myDevExpressTreeControl.EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Only the right button opens the menu, at the click point in screen coordinates.
		/// </summary>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				JetBrains.MelbeTra.ActionManagement.IActionGroup group = (JetBrains.MelbeTra.ActionManagement.IActionGroup) JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.GetAction("ViewControlsContextMenu");
				JetBrains.MelbeTra.ActionManagement.ActionManager.Instance.ShowContextMenu(group, this, PointToScreen(new Point(e.X, e.Y)));
			}
		}
		public override string ToString()
		{
			return "Back Traces";
		}

		// IMergedNodeProvider

		public SnapshotMetaNode GetMergedNode()
		{
			// Throws when nothing is focused, so callers should test MergedNodeExist first.
			DevExpressTreeNode node = (DevExpressTreeNode)myDevExpressTreeControl.FocusedNode;
			if (node == null) throw new JetBrains.MelbeTra.Util.InternalErrorException("node != null");
			return (SnapshotMetaNode)node.Data;
		}

		public bool MergedNodeExist
		{
			get
			{
				return myDevExpressTreeControl.FocusedNode != null;
			}
		}

		public IMarkedNodeContainer GetMarkedNodeContainer()
		{
			return myMarkedNodeContainer;
		}

		/// <summary>
		/// Empty while no node is marked; otherwise the navigator's status text is shown.
		/// </summary>
		public string Status 
		{
			get
			{
				if (GetMarkedNodeContainer().GetMarkedNodes().Count == 0)
					return "" ;
				return myTreeViewNavigator.Status;
			}
		}

		// IAsyncTreeViewControl members

		public bool AsynchronouslyTree 
		{
			// Reads and writes go straight to the async wrapper, so setting this later changes how
			// nodes load from then on.
			get { return myAsyncTreeStructure.Asynchronously; }
			set { myAsyncTreeStructure.Asynchronously = value; }
		}

		/// <summary>
		/// Explicit interface member that forwards to Control.Invoke, running the delegate on the
		/// control's UI thread.
		/// </summary>
		object ITreeViewControl.Invoke(Delegate method)
		{
			return Invoke(method);
		}
	}
}
