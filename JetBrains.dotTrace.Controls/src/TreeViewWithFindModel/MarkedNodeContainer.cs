/*
 * Exposes the marked nodes of one tree control, along with its height, its root and navigation to
 * a node. The control and its presenter are taken from an ITreeViewControl. Every NodesReloaded
 * event of the control raises MarkedNodesChanged unless the disabled flag is set. Listeners such
 * as TreeMarkerControl then read GetMarkedNodes, Root and Height to redraw. ClearMarkedNodes
 * removes the marks through the presenter, raises the event and repaints the tree. The marked set
 * itself lives in the presenter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.DataStructures;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using DevExpressTreeControl = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
	public interface IMarkedNodeContainer
	{
		event EventHandler MarkedNodesChanged;
		
		void RaiseMarkedNodesChanged();
		bool DevExpressMarkedNodeContainerDisabled { get; set; }
 
		void NavigateToNode(DevExpressTreeNode node);
		int  Height { get; }
		HashSet GetMarkedNodes();
		DevExpressTreeNode Root { get; }
		
	}

	public class MarkedNodeContainer : IMarkedNodeContainer
	{

    /// <summary>
    /// Both parts are read once here, so the parent must already have created its tree control and
    /// presenter.
    /// </summary>
    public MarkedNodeContainer(ITreeViewControl parent)
    {
      myDevExpressTreeControl = parent.DevExpressTreeControl;
      myDevExpressTreePresenter = parent.DevExpressTreePresenter;

      myDevExpressTreeControl.NodesReloaded += new EventHandler(OnExpandCollapse);
      myContainerDisabled = false;
    }

		public bool DevExpressMarkedNodeContainerDisabled
		{
			get { return myContainerDisabled;}
			set { myContainerDisabled = value;}
		}
		
    public event EventHandler MarkedNodesChanged;

		/// <summary>
		/// Sender and arguments are passed as null, so handlers must not rely on them.
		/// </summary>
		public void RaiseMarkedNodesChanged()
		{
			if (MarkedNodesChanged != null)
				MarkedNodesChanged(null, null);
		}
		
		private void OnExpandCollapse(object sender, EventArgs e)
		{
			// The disabled flag suppresses only reload-triggered events; RaiseMarkedNodesChanged
			// and ClearMarkedNodes still notify.
			if (DevExpressMarkedNodeContainerDisabled)
				return;
			
			RaiseMarkedNodesChanged();
		}

    /// <summary>
    /// A null node is ignored. The node is focused first, then the tree takes keyboard focus.
    /// </summary>
    public void NavigateToNode(DevExpressTreeNode node)
    {
      if (node != null)
      {
        myDevExpressTreeControl.FocusNode(node);
        myDevExpressTreeControl.Focus();
      }
    }

    public int Height
    {
      get
      {
        return myDevExpressTreeControl.Size.Height;
      }
    }

    public HashSet GetMarkedNodes()
    {
      return myDevExpressTreePresenter.GetExistedMarkedNodes();
    }

    /// <summary>
    /// Marks are removed before the event fires, so listeners read the already emptied set.
    /// </summary>
    public void ClearMarkedNodes()
    {
      myDevExpressTreePresenter.RemoveAllMarksKey();
      RaiseMarkedNodesChanged();
      myDevExpressTreeControl.Refresh();
    }

    public DevExpressTreeNode Root
    {
      get
      {
        // Assumes the control's root is a DevExpressTreeNode; any other type throws
        // InvalidCastException.
        return (DevExpressTreeNode)myDevExpressTreeControl.Root;
      }
    }

    DevExpressTreeControl myDevExpressTreeControl;
    IProfilerTreePresenter myDevExpressTreePresenter;
	
		private bool myContainerDisabled;
	}
}
