/*
 * A DevExpress tree list that shows function info containers in columns and serves them to
 * profiler commands. The constructor wires custom sorting and view options, skipping both in
 * design mode. Custom cell drawing fills the Time, OwnTime, Calls and RecCalls columns from the
 * container in each node's Data, and blanks the cells of other nodes. As a data provider it
 * answers only the merged-node key, with itself. GetMergedNode and MergedNodeExist turn the
 * focused node into a SnapshotMetaNode, either directly or by merging the container's snapshot
 * nodes. Tooltips are delegated to the parent control.
 */
using System.Collections;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using DevExpressTreeControl = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl;

namespace JetBrains.dotTrace.Controls.PlainView
{
  class MyInfoContainerListControl : DevExpressTreeControl, ITreeViewControl, IMarkedNodeProvider, ITooltipProvider, IDataProvider, IMergedNodeProvider
  {
    private IProfilerTreePresenter myTreePresenter;
    private IMarkedNodeContainer myMarkedNodeContainer;
    private IAbstractTreeStructure myTreeStructure;

    public MyInfoContainerListControl(IAbstractTreeStructure structure, IProfilerTreePresenter presenter)
    {
      myTreePresenter = presenter;
      myTreeStructure = structure;
      // Created before the design-mode return, so the marked-node container exists even in the
      // designer.
      myMarkedNodeContainer = new MarkedNodeContainer(this);
      if (DesignMode)
        return;

      CompareNodeValues += OnCompareNodeValues;
      OptionsView.ShowHorzLines = true;
      OptionsView.ShowColumns = true;
      OptionsBehavior.ResizeNodes = true;
      OptionsBehavior.AutoSelectAllInEditor = true;
      OptionsBehavior.AutoNodeHeight = true;
      OptionsBehavior.AutoChangeParent = true;
      OptionsBehavior.CloseEditorOnLostFocus = true;
      OptionsBehavior.SmartMouseHover = true;
      OptionsView.AutoWidth = true;
    }

    /// <summary>
    /// The "0." format rounds to a whole number; for example 0.01234 scaled by 1000 is 12.34 and
    /// rounds to 12.
    /// </summary>
    string myTimeFormat = "0.";

    protected override TreeListViewInfo CreateViewInfo()
    {
      return new NoneRootLinesViewInfo(this);
    }

    protected override void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e)
    {
      base.RaiseCustomDrawNodeCell(e);

      DevExpressTreeNode devNode = (DevExpressTreeNode)e.Node;
      InfoContainer container = devNode.Data as InfoContainer;

      // Right alignment is applied to every cell of every node, before the container check.
      e.Style.HAlignment = HorzAlignment.Far;

      if (container == null)
      {
        // Nodes that don't hold a container, such as snapshot meta nodes, get a single space so
        // their value cells look empty.
        e.CellText = " ";
        return;
      }

      #region Determine the Column and set its text
      switch (e.Column.Name)
      {
        case "Time":
          e.CellText = (container.myTotalTime * 1000).ToString(myTimeFormat) + "";
          break;
        case "OwnTime":
          // Own time as a share of total time in percent format; for example own 0.02 and total
          // 0.08 give 25 %, with the culture's number style.
          string percent = (container.myOwnTime / container.myTotalTime).ToString("P");
          e.CellText = (1000 * container.myOwnTime).ToString(myTimeFormat) + " (" + percent + ")";
          break;
        case "Calls":
          e.CellText = container.myCalls.ToString();
          break;
        case "RecCalls":
          e.CellText = container.myRecCalls.ToString();
          break;
      }

      #endregion
    }

    private void OnCompareNodeValues(object sender, CompareNodeValuesEventArgs e)
    {
      InfoContainer container1 = e.Node1.Data as InfoContainer;
      InfoContainer container2 = e.Node2.Data as InfoContainer;
      // Sorting is customised only when both nodes hold containers; otherwise the result is left
      // as the tree set it.
      if (container1 == null || container2 == null)
        return;

      switch (e.Column.Name)
      {
        case "Signature":
          // The Signature column sorts by qualified class name only, so methods of the same class
          // compare as equal.
          e.Result = container1.FunctionSignature.QualifiedClassName.CompareTo(container2.FunctionSignature.QualifiedClassName);
          break;
        case "Time":
          e.Result = container1.myTotalTime.CompareTo(container2.myTotalTime);
          break;
        case "OwnTime":
          e.Result = container1.myOwnTime.CompareTo(container2.myOwnTime);
          break;
        case "Calls":
          e.Result = container1.myCalls.CompareTo(container2.myCalls);
          break;
        case "RecCalls":
          e.Result = container1.myRecCalls.CompareTo(container2.myRecCalls);
          break;
      }
    }

    #region IDataProvider Members

    public object GetData(IDataConstant dataConstant)
    {
      // Answers only the merged-node key; every other key yields null.
      if (dataConstant == DataConstants.MERGED_NODE_PROVIDER)
        return this;
      else
        return null;
    }

    #endregion

    #region ITooltipProvider Members

    public ITooltipInfo GetTooltip(Point point)
    {
      ITooltipProvider parent = Parent as ITooltipProvider;
      if (parent != null)
        return parent.GetTooltip(this.PointToScreen(point));
      return null;
    }

    #endregion

    #region IMergedNodeProvider Members

    public SnapshotMetaNode GetMergedNode()
    {
      // Covers the same cases as MergedNodeExist: wherever that returns false, this throws
      // InternalErrorException instead.
      DevExpressTreeNode node = (DevExpressTreeNode) FocusedNode;
      if (node == null)
        throw new InternalErrorException("node != null");
      if (((TreeListNode)node).Data is SnapshotMetaNode)
        return (SnapshotMetaNode)((TreeListNode)node).Data;
      else
      {
        InfoContainer nodeInfoContainer = ((TreeListNode)node).Data as InfoContainer;
        ICollection snapshotNodes = nodeInfoContainer.SnapShotNodesCollection;
        if (snapshotNodes == null)
          throw new InternalErrorException("nodes != null");
        // A new meta node is built on each call from the container's snapshot nodes.
        return new SnapshotMetaNode(snapshotNodes);
      }
    }

    /// <summary>
    /// True when the focused node holds a meta node, or a container whose snapshot node collection
    /// is not null.
    /// </summary>
    public bool MergedNodeExist
    {
      get
      {
        DevExpressTreeNode node = (DevExpressTreeNode) FocusedNode;
        if (node == null)
          return false;

        if (((TreeListNode)node).Data is SnapshotMetaNode)
          return true;
        else
        {
          InfoContainer nodeInfoContainer = ((TreeListNode)node).Data as InfoContainer;
          ICollection nodes = nodeInfoContainer.SnapShotNodesCollection;
          if (nodes != null)
            return true;
        }
        return false;
      }
    }

    #endregion

    #region ITreeViewControl Members

    /// <summary>
    /// The interface members return this control, and the structure and presenter given to the
    /// constructor.
    /// </summary>
    public DevExpressTreeControl DevExpressTreeControl
    {
      get { return this; }
    }

    public IAbstractTreeStructure DevExpressTreeStructure
    {
      get { return myTreeStructure; }
    }

    public IProfilerTreePresenter DevExpressTreePresenter
    {
      get { return myTreePresenter; }
    }

    public IMarkedNodeContainer GetMarkedNodeContainer()
    {
      return myMarkedNodeContainer;
    }

    #endregion

    #region ITreeViewControl Members


    /// <summary>
    /// Forwards to Control.Invoke, which runs the delegate on the thread that owns this control's
    /// handle.
    /// </summary>
    object ITreeViewControl.Invoke(System.Delegate method)
    {
      return this.Invoke(method);
    }

    #endregion
  }
}
