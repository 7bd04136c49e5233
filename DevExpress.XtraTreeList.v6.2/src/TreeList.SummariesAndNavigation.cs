/*
 * Validates the focused node before focus moves on, reloads nodes under a nesting lock, and
 * computes footer, group and print summaries. It also counts expanded parents for row footers,
 * maps nodes to visible row indexes and back, and provides first/previous/next/last navigation,
 * expand/collapse of the whole tree, the context menu and input-key handling. Most counts and
 * summaries build a TreeListOperation object, run it through nodesIterator, and then read a result
 * field from it. DoOperation runs over the whole tree and DoLocalOperation over one node
 * collection. Visible indexes depend on each node's Expanded flag and on TreeListFilteringHelper
 * visibility, so navigation expands ancestors before it asks for an index. Bulk expand and
 * collapse raise lockExpandCollapse so that GetNodeVisibleIndexOnExpand returns -1 while they run.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Dragging;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Printing;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Accessibility;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Localization;
using DevExpress.Data;
using DevExpress.XtraEditors.Container;
using DevExpress.LookAndFeel;
#endregion

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IBasePrintable, IXtraSerializable, 
		INavigatableControl, IToolTipControlClient, IAppearanceOwner, ISupportLookAndFeel, DevExpress.Utils.Menu.IDXManagerPopupMenu, IAccessibleGrid, IXtraSerializableLayout {
		/// <summary>
		/// Returns true when there is no modified focused node. A handler that marks the node
		/// invalid is turned into a WarningException carrying its error text, so handler rejections
		/// and exceptions from EndCurrentEdit both go through the same InvalidNodeException path.
		/// </summary>
		protected virtual bool CheckValidateFocusNode() {
			if(!IsFocusedNodeDataModified || FocusedNode == null) return true;
			try {
				ValidateNodeEventArgs e = new ValidateNodeEventArgs(FocusedNode);
				RaiseValidateNode(e);
				if(!e.Valid) throw new WarningException(e.ErrorText);
				canFilterNodes = true;
				EndCurrentEdit();
			}catch(Exception ex) {
				try {
					// The message is the exception text plus a localized suffix. Only
					// ExceptionMode.Ignore lets the caller proceed; any other mode, or a
					// HideException, returns false. RefreshRowsInfo runs in every one of these
					// outcomes.
					InvalidNodeExceptionEventArgs eArgs = new InvalidNodeExceptionEventArgs(ex,
						ex.Message + TreeListLocalizer.Active.GetLocalizedString(TreeListStringId.InvalidNodeExceptionText), FocusedNode);
					RaiseInvalidNodeException(eArgs);
					if(eArgs.ExceptionMode == ExceptionMode.Ignore) return true;
					return false;
				} catch(HideException) {
					return false;
				} finally {
					RefreshRowsInfo();
				}
			}
			return true;
		}
		/// <summary>
		/// Builds every node from Data in one pass, so LoadRoot and LoadChildren have nothing left
		/// to load and just report success.
		/// </summary>
		bool LoadAll() {
			this.Data.CreateNodes(null);
			return true;
		}
		bool LoadRoot() {
			return true;
		}
		bool LoadChildren(TreeListNode node) {
			return true;
		}
		/// <summary>
		/// Does nothing while reloads are locked. EndUpdate sits in finally so a throw from
		/// CreateNodes cannot leave the update count raised; indent calculation and NodesReloaded
		/// run only when loading succeeded.
		/// </summary>
		void LoadNodes() {
			if(lockReloadNodes != 0) return;
			BeginUpdate();
			try {
				LoadAll();
			}
			finally { 
				EndUpdate();
			}
			this.ViewInfo.CalcMaxIndents();
			RaiseNodesReloaded();
		}
		/// <summary>
		/// The counter nests, and each call must be paired with UnlockReloadNodes.
		/// </summary>
		public virtual void LockReloadNodes() {
			this.lockReloadNodes++;
		}
		public virtual void UnlockReloadNodes() {
			// Reloads only when the last lock is released in bound mode. For example, after two
			// Lock calls the first Unlock leaves 1 and does nothing, and the second reaches 0 and
			// reloads.
			lockReloadNodes--;
			if(lockReloadNodes == 0 && !IsUnboundMode)
				ReloadNodes();
		}
		void NodeImageChanged(TreeListNode node) {
			RefreshRowsInfo();
		}
		/// <summary>
		/// Yields -1 for a null node, a null field value or a reference-type value, so a string "3"
		/// gives -1. A value type goes through Convert.ToInt32, so a double 2.6 becomes 3.
		/// </summary>
		protected virtual int GetImageIndexFromDataSource(TreeListNode node) {
			if(node == null) return -1;
			object o = node[ImageIndexFieldName];
			int index = -1;
			if(o != null && o.GetType().IsValueType)
				index = Convert.ToInt32(o);
			return index;
		}
		/// <summary>
		/// Starts from the preview field's display text and passes it by ref, so a GetPreviewText
		/// handler can replace it. The print variant raises its own event, so the screen and the
		/// print can show different preview text.
		/// </summary>
		internal string InternalGetPreviewText(TreeListNode node) {
			if(node == null) return string.Empty;
			string res = GetNativePreviewText(node);
			RaiseGetPreviewText(node, ref res);
			return res;
		}
		internal string InternalGetPrintPreviewText(TreeListNode node) {
			if(node == null) return string.Empty;
			string res = GetNativePreviewText(node);
			RaiseGetPrintPreviewText(node, ref res);
			return res;
		}
		/// <summary>
		/// Empty when no preview field is set. The node must be non-null, which both callers check.
		/// </summary>
		string GetNativePreviewText(TreeListNode node) {
			string previewText = string.Empty;
			if(this.PreviewFieldName != null && this.PreviewFieldName != string.Empty) {
				previewText = node.GetDisplayText(this.PreviewFieldName);
			}
			return previewText;
		}
		/// <summary>
		/// Dragging is allowed unless a BeforeDragNode handler clears the flag.
		/// </summary>
		internal bool InternalGetCanDragNode(TreeListNode node) {
			bool res = true;
			RaiseBeforeDragNode(node, ref res);
			return res;
		}
		/// <summary>
		/// Custom print summaries come from the print-specific event. Every other kind uses the
		/// same calculation as the screen.
		/// </summary>
		internal object GetPrintSummaryValue(TreeListNodes nodes, TreeListColumn col, SummaryItemType item, bool recursively) {
			if(nodes == null || col == null) return null;
			if(item == SummaryItemType.Custom) {
				object val = null;
				RaiseGetPrintCustomSummaryValue(nodes, col, ref val);
				return val;
			}
			return GetSummaryValueCore(nodes, col, item, recursively);
		}
		/// <summary>
		/// Footer summary over the root nodes, using the column's SummaryFooter kind; whether it
		/// covers all nodes defaults to the column's AllNodesSummary.
		/// </summary>
		public object GetSummaryValue(TreeListColumn column) {
			if(column == null) return null;
			return GetSummaryValue(column, column.AllNodesSummary);
		}
		public object GetSummaryValue(TreeListColumn column, bool allNodes) {
			if(column == null) return null;
			return GetSummaryValueCore(this.Nodes, column, column.SummaryFooter, allNodes);
		}
		/// <summary>
		/// Group summaries use RowFooterSummary and are never recursive; a null collection means
		/// the root nodes.
		/// </summary>
		public object GetGroupSummaryValue(TreeListColumn column, DevExpress.XtraTreeList.Nodes.TreeListNodes nodes) {
			if(column == null) return null;
			if(nodes == null) nodes = this.Nodes;
			return GetSummaryValueCore(nodes, column, column.RowFooterSummary, false);
		}
		/// <summary>
		/// Custom and Count are answered directly. Sum, Min/Max and Average build an operation that
		/// runs over the given collection only. Any other item type leaves op null and yields null.
		/// </summary>
		protected internal virtual object GetSummaryValueCore(TreeListNodes nodes, TreeListColumn col, SummaryItemType item, bool recursively) {
			if(nodes == null || col == null) return null;
			TreeListOperationCalcSummary op = null;
			switch(item) {
				case SummaryItemType.Custom:
					object val = null;
					RaiseGetCustomSummaryValue(nodes, col, ref val);
					return val;
				case SummaryItemType.Count:
					// The recursive count is the whole list's RowCount, regardless of which
					// collection was passed.
					if(recursively) return RowCount;
					else return TreeListFilteringHelper.CalcVisibleNodeCount(nodes);
				case SummaryItemType.Sum:
					op = new TreeListOperationCalcSummarySum(col, item, recursively);
					break;
				case SummaryItemType.Min:
				case SummaryItemType.Max:
					op = new TreeListOperationCalcSummaryMinMax(col, item, recursively);
					break;
				case SummaryItemType.Average:
					op = new TreeListOperationCalcSummaryAverage(col, item, recursively);
					break;
			}
			if(op != null) {
				nodesIterator.DoLocalOperation(op, nodes);
				return op.Result;
			}
			return null;
		}
		/// <summary>
		/// Estimates how many row heights the group footers take up between two visible indexes.
		/// The result is 0 unless row footers are shown and indexFrom is valid and below indexTo.
		/// Each footer counts as GroupFooterHeight/RowHeight rounded: footer 30 with row 20 gives
		/// 1.5, which rounds to 2, so 3 parents give 6.
		/// </summary>
		protected int GetRowsAsFootersCount(int indexFrom, int indexTo) {
			int cnt = 0;
			if(OptionsView.ShowRowFooterSummary && indexFrom < indexTo && indexFrom != -1) {
				TreeListNode nodeFrom = GetNodeByVisibleIndex(indexFrom); 
				TreeListNode nodeTo = GetNodeByVisibleIndex(indexTo);
				int visibleParentNodes = GetVisibleParentNodesCount(nodeFrom, nodeTo);
				cnt = visibleParentNodes * Convert.ToInt32((float)viewInfo.RC.GroupFooterHeight / (float)viewInfo.RowHeight);
			}
			return cnt;
		}
		/// <summary>
		/// Counts the expanded parents whose footers lie between from and to. It walks the root
		/// nodes backward from to's root to from's root, and returns 0 if from's root is not a root
		/// of this list or comes after to's root. Each root strictly between them adds itself plus
		/// its nested expanded groups when it is expanded with children.
		/// </summary>
		protected int GetVisibleParentNodesCount(TreeListNode from, TreeListNode to) {
			TreeListNode rootFrom = from.RootNode, rootTo = to.RootNode;
			int indexFrom = this.Nodes.IndexOf(rootFrom), indexTo = this.Nodes.IndexOf(rootTo);
			if(indexFrom > indexTo || indexFrom == -1) return 0;
			TreeListOperationGroupNodesCount opGroup = new TreeListOperationGroupNodesCount();
			for(int i = indexTo; i >= indexFrom; i--) {
				TreeListNode node = this.Nodes[i];
				if(node == rootFrom || node == rootTo) {
					// When both nodes share a root, the answer is the number of groups counted
					// before to minus the number counted before from.
					if(rootFrom == rootTo) {
						TreeListOperationGroupNodesCount opGroup2 = new TreeListOperationGroupNodesCount();
						GetTopParents(rootFrom, from, opGroup2);
						int count = opGroup2.Count;
						opGroup2.Count = 0;
						GetTopParents(rootTo, to, opGroup2);
						return opGroup2.Count - count;
					} else {
						// For from's root, it counts all expanded groups inside that root,
						// starting at 1 when the root itself is expanded, then subtracts those
						// lying before from. To's root contributes only the groups before to.
						if(node == rootFrom) {
							TreeListOperationGroupNodesCount opTemp = new TreeListOperationGroupNodesCount();
							GetTopParents(node, from, opTemp);
							int cnt = opTemp.Count;
							opTemp.Count = node.Expanded ? 1 : 0;  
							nodesIterator.DoLocalOperation(opTemp, node.Nodes);
							opGroup.Count += opTemp.Count - cnt;
						}
						if(node == rootTo)
							GetTopParents(node, to, opGroup);
					}
				} else {
					if(node.HasChildren && node.Expanded) {
						nodesIterator.DoLocalOperation(opGroup, node.Nodes);
						opGroup.Count += 1;
					}
				}
			}
			return opGroup.Count;
		}
		/// <summary>
		/// Climbs from the node toward rootNode, which itself is excluded. At each level, every
		/// earlier sibling that is expanded with children adds its nested groups plus 1 for itself.
		/// Ancestors themselves are not counted.
		/// </summary>
		void GetTopParents(TreeListNode rootNode, TreeListNode from, TreeListOperationGroupNodesCount op) {
			if(rootNode == from || from == null) return;
			int indexFrom = from.owner.IndexOf(from);
			for(int i = 0; i < indexFrom; i++) {
				TreeListNode node = from.owner[i];
				if(node.HasChildren && node.Expanded) {
					nodesIterator.DoLocalOperation(op, node.Nodes);
					op.Count += 1;
				}
			}
			from = from.ParentNode;
			GetTopParents(rootNode, from, op);
		}
		/// <summary>
		/// A CreateCustomNode handler may supply its own node object; otherwise a plain
		/// TreeListNode is built.
		/// </summary>
		protected internal virtual TreeListNode CreateNode(int nodeID, TreeListNodes owner) {
			CreateCustomNodeEventArgs e = new CreateCustomNodeEventArgs(nodeID, owner);
			RaiseCreateCustomNode(e);
			if(e.Node != null) return e.Node;
			return new TreeListNode(nodeID, owner);
		}
		protected virtual TreeListNodesIterator CreateNodesIterator() {
			return new TreeListNodesIterator(this, true);
		}
		/// <summary>
		/// The painter receives its PaintLink from the overridable factory right after creation.
		/// </summary>
		TreeListPainter CreatePainterCore() {
			TreeListPainter painter = CreatePainter();
			painter.PaintLink = CreatePaintLink();
			return painter;
		}
		protected virtual PaintLink CreatePaintLink() {
			return new PaintLink(this);
		}
		protected virtual TreeListPainter CreatePainter() {
			return new TreeListPainter();
		}
		protected virtual TreeListViewInfo CreateViewInfo() {
			return new TreeListViewInfo(this);
		}
		protected virtual TreeListHandler CreateHandler() {
			return new TreeListHandler(this);
		}
		protected virtual TreeListColumnCollection CreateColumns() {
			return new TreeListColumnCollection(this);
		}
		protected override EditorContainerHelper CreateHelper() {
			return new TreeListContainerHelper(this);
		}
		protected virtual TreeListPrinter CreatePrinter() {
			return new TreeListPrinter(this);
		}
		protected virtual TreeListOptionsView CreateOptionsView() {
			return new TreeListOptionsView();
		}
		protected virtual TreeListOptionsBehavior CreateOptionsBehavior() {
			return new TreeListOptionsBehavior();
		}
		protected virtual TreeListOptionsPrint CreateOptionsPrint() {
			return new TreeListOptionsPrint();
		}
		protected virtual TreeListOptionsSelection CreateOptionsSelection() {
			return new TreeListOptionsSelection();
		}
		protected virtual TreeListOptionsMenu CreateOptionsMenu() {
			return new TreeListOptionsMenu();
		}
		protected internal virtual void OnSelectionChanged() {
			Handler.OnSelectionChanged();
		}
		/// <summary>
		/// Runs when a node leaves the tree. The cached top node is cleared if it was removed. A
		/// focused node that was removed, or that sat under the removed node, hands focus to the
		/// given replacement; the row index is first set to -1 only when nodes remain.
		/// </summary>
		void CheckCachedNodeRemoved(TreeListNode nodeRemoved, TreeListNode node) {
			if(topVisibleNode == nodeRemoved)
				this.NullTopVisibleNode();
			if(FocusedNode == null) return;
			if(FocusedNode == nodeRemoved || FocusedNode.HasAsParent(nodeRemoved)) {
				if(AllNodesCount > 0)
					SetFocusedRowIndexCore(-1);
				FocusedNode = node;
			}
		}
		/// <summary>
		/// Prefers the next sibling, then the previous sibling, then the parent, which is null for
		/// a lone root. Removing the last of three siblings picks index 1.
		/// </summary>
		TreeListNode GetNewFocusedNodeOnRemove(TreeListNode nodeToRemove) {
			int index = nodeToRemove.owner.IndexOf(nodeToRemove),
				cnt = nodeToRemove.owner.Count;
			if(index < cnt - 1)
				return nodeToRemove.owner[index + 1];
			if(index > 0)
				return nodeToRemove.owner[index - 1];
			return nodeToRemove.ParentNode;
		}
		bool IsDeletingFocusedNode(TreeListNode nodeToRemove) {
			return nodeToRemove == FocusedNode;
		}
		/// <summary>
		/// Adjusts the currency position for a removed record. With focus removed, it moves to the
		/// replacement's Id, or -1 if there is none; a replacement at or past the last record
		/// leaves Position unchanged. Otherwise a position on the last record steps back one, never
		/// below -1: with 5 records, 4 becomes 3.
		/// </summary>
		internal void CheckCurrencyManagerPosition(bool focused, int nodeID) {
			if(focused) {
				TreeListNode node = GetNewFocusedNodeOnRemove(FocusedNode);
				if(node == null) {
					Position = -1;
					return;
				}
				if(node.Id < Data.DataList.Count - 1) {
					Position = node.Id;
					return;
				}
			} else {
				if(Position == Data.DataList.Count - 1)
					Position = Math.Max(-1, Data.DataList.Count - 2);
			}
		}
		internal void CheckFocusedNode() {
			CheckFocusedNode(FocusedNode);
		}
		/// <summary>
		/// Expands ancestors so the still-focused node has a visible index, then syncs the focused
		/// row to it.
		/// </summary>
		void CheckFocusedNode(TreeListNode node) {
			NullTopVisibleNode();
			if(FocusedNode == node) {
				ExpandToRoot(node);
				SetFocusedRowIndexCore(GetVisibleIndexByNode(node));
			}
		}
		/// <summary>
		/// Shifts node IDs by step starting at indexFrom across the tree. The same operation is
		/// applied to CloneInfoList so its stored IDs stay matched.
		/// </summary>
		internal void SynchronizeNodesID(int indexFrom, int step) {
			TreeListOperationSynchronizeID op = new TreeListOperationSynchronizeNodesID(indexFrom, step);
			nodesIterator.DoOperation(op);
			CloneInfoList.SynchronizeID(op);
		}
		/// <summary>
		/// Null for an empty tree, which RestoreNodesData then ignores, so saving and restoring an
		/// empty tree does nothing.
		/// </summary>
		protected virtual Hashtable SaveNodesData() {
			if (Nodes.Count == 0) return null;
			TreeListOperationSaveNodesData op = new TreeListOperationSaveNodesData();
			nodesIterator.DoOperation(op);
			return op.NodesData;
		}
		protected virtual void RestoreNodesData(Hashtable nodesData) {
			if(nodesData == null) return;
			TreeListOperationRestoreNodesData op = new TreeListOperationRestoreNodesData(nodesData);
			nodesIterator.DoOperation(op);
		}
		int CalcRowCount() {
			TreeListOperationCount op = new TreeListOperationCount(Nodes);
			nodesIterator.DoOperation(op);
			return op.Count;
		}
		int CalcAllNodesCount() {
			TreeListOperationCount op = new TreeListOperationFullCount(Nodes);
			nodesIterator.DoOperation(op);
			return op.Count;
		}
		/// <summary>
		/// Counts only within the parent's own subtree, not the whole tree.
		/// </summary>
		int CalcNodesCountWithParent(TreeListNode parent) {
			TreeListOperationCountWithParent op = new TreeListOperationCountWithParent(parent.Nodes);
			nodesIterator.DoLocalOperation(op, parent.Nodes);
			return op.Count;
		}
		protected internal bool IsFocusedNodeDataModified { get { return isFocusedNodeDataModified; } }
		public void DeleteSelectedNodes() {
			nodes.DeleteSelectedNodes();
		}
		/// <summary>
		/// Each Move method sets FocusedRowIndex and returns the resulting FocusedNode, or null
		/// when there are no rows.
		/// </summary>
		public virtual TreeListNode MoveFirst() {
			if(RowCount > 0) {
				FocusedRowIndex = 0;
				return FocusedNode;
			}
			return null;
		}
		/// <summary>
		/// Steps up one visible row and returns at once if focus did not move, which happens at row
		/// 0. Otherwise it expands the new row's chain of last children and shifts focus by the
		/// rows this adds. For example, a collapsed node at row 4 whose expansion adds 3 rows puts
		/// focus on row 7, its deepest last descendant.
		/// </summary>
		public virtual TreeListNode MovePrev() {
			TreeListNode node, res = null;
			if(FocusedNode != null) {
				node = res = FocusedNode;
				node = MovePrevVisible();
				if(res == node) return res;
				int countBefore = RowCount;
				res = ExpandToLast(node.Nodes);
				if(res == null) res = node;
				FocusedRowIndex += RowCount - countBefore;
			}
			return res;
		}
		public virtual TreeListNode MovePrevVisible() {
			if(RowCount > 0) {
				FocusedRowIndex = Math.Max(0, FocusedRowIndex - 1);
				return FocusedNode;
			}
			return null;
		}
		/// <summary>
		/// A collapsed parent is expanded first so its first child becomes the next row; RowCount
		/// is set to -1 because the row total just changed.
		/// </summary>
		public virtual TreeListNode MoveNext() {
			TreeListNode node = null;
			if(FocusedNode != null) {
				node = FocusedNode;
				if(node.HasChildren && !node.Expanded) {
					node.Expanded = true;
					RowCount = -1;
				}
				node = MoveNextVisible();
			}
			return node;
		}
		public virtual TreeListNode MoveNextVisible() {
			if(RowCount > 0) {
				FocusedRowIndex += 1;
				return FocusedNode;
			}
			return null;
		}
		/// <summary>
		/// Expands the chain of last root nodes so the deepest last node becomes the final row,
		/// then focuses that row.
		/// </summary>
		public virtual TreeListNode MoveLast() {
			TreeListNode node = ExpandToLast(Nodes);
			FocusedRowIndex = RowCount - 1;
			return node;
		}
		public virtual TreeListNode MoveLastVisible() {
			if(RowCount > 0) {
				FocusedRowIndex = RowCount - 1;
				return FocusedNode;
			}
			return null;
		}
		/// <summary>
		/// Expands the collection's parent, then follows LastNode downward, expanding each node
		/// that has children. Returns the deepest last node, or null for an empty collection.
		/// Inside BeginUpdate, so the expansions repaint once.
		/// </summary>
		protected internal TreeListNode ExpandToLast(TreeListNodes nodes) {
			TreeListNode node = null;
			BeginUpdate();
			try {
				if(nodes.ParentNode != null) nodes.ParentNode.Expanded = true;
				if(nodes.Count > 0) {
					node = nodes[nodes.Count - 1];
					TreeListNode n = node;
					while(n != null) {
						if(n.HasChildren) {
							n.Expanded = true;
							node = n.Nodes.LastNode;
							n = node;
						} else
							n = null;
					}
				}
				ResetRowCount();
			} finally {
				EndUpdate();
			}
			return node;
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("You must use the ExpandAll method instead")]
		public void FullExpand() {
			this.ExpandAll();
		}
		/// <summary>
		/// Loads the data source first when CanForceLoadNodes is set. After expanding, the focused
		/// node's new row index is reapplied. The view info is marked invalid and recalculated
		/// after EndUpdate if nothing has rebuilt it by then.
		/// </summary>
		public virtual void ExpandAll() {
			if (CanForceLoadNodes) this.UpdateDataSource(true);
			if (this.Nodes.Count > 0) {
				TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(true);
				BeginUpdate();
				lockExpandCollapse++;
				try {
					ResetRowCount();
					nodesIterator.DoOperation(op);
					SetFocusedRowIndexCore(GetVisibleIndexByNode(FocusedNode));
					this.ViewInfo.IsValid = false;
				} finally {
					lockExpandCollapse--;
					EndUpdate();
					if(!this.ViewInfo.IsValid) this.ViewInfo.CalcViewInfo();
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("You must use the CollapseAll method instead")]
		public void FullCollapse() {
			this.CollapseAll();
		}
		/// <summary>
		/// After collapsing, only root nodes are visible, so focus moves to the root of the
		/// previously focused node; its index among roots is its row index. FocusedNodeChanged is
		/// raised after EndUpdate only when that root differs from the old focus.
		/// </summary>
		public virtual void CollapseAll() {
			if(this.Nodes.Count > 0) {
				TreeListNode prevFocusedNode = FocusedNode,
					topNode = prevFocusedNode == null ? null : prevFocusedNode.RootNode;
				TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(false);
				BeginUpdate();
				lockExpandCollapse++;
				try {
					ResetRowCount();
					nodesIterator.DoOperation(op);
					FocusedRowIndex = Nodes.IndexOf(topNode);
				} finally {
					lockExpandCollapse--;
					EndUpdate();
				}
				if(topNode != prevFocusedNode)
					RaiseFocusedNodeChanged(prevFocusedNode, topNode);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("You must use the node.ExpandAll method instead")]
		public virtual void FullExpandNode(TreeListNode node) {
			node.ExpandAll();
		}
		/// <summary>
		/// A null node expands the whole tree; a leaf is left alone.
		/// </summary>
		protected internal virtual void InternalFullExpandNode(TreeListNode node) {
			if(node == null) {
				ExpandAll();
				return;
			}
			if(!node.HasChildren) return;
			TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(true);
			BeginUpdate();
			lockExpandCollapse++;
			try {
				ResetRowCount();
				node.Expanded = true;
				nodesIterator.DoLocalOperation(op, node.Nodes);
				SetFocusedRowIndexCore(GetVisibleIndexByNode(FocusedNode));
			} finally {
				lockExpandCollapse--;
				EndUpdate();
			}
		}
		/// <summary>
		/// Returns the current index unchanged if the node is already focused or belongs to another
		/// TreeList. Otherwise it scrolls the node into view and focuses it; a null node yields -1.
		/// </summary>
		public virtual int SetFocusedNode(TreeListNode node) {
			if(node == focusedNode) return FocusedRowIndex;
			if(node != null && node.TreeList != this) return FocusedRowIndex;
			int index = MakeNodeVisible(node);
			FocusedRowIndex = index;
			return index;
		}
		/// <summary>
		/// Writes the field directly, with no scrolling, index change or events, and ignores nodes
		/// from another TreeList.
		/// </summary>
		internal void PresetFocusedNode(TreeListNode precomputedNode) {
			if(precomputedNode != null && precomputedNode.TreeList != this)
				return;
			SetFocusedNodeCore(precomputedNode);
		}
		void SetFocusedNodeCore(TreeListNode value) {
			focusedNode = value;
		}
		/// <summary>
		/// Expands ancestors, then finds the row; a filtered-out node returns a negative row
		/// without scrolling. A row above the top becomes the top row. Below the top,
		/// rowAsFooterCount holds the footer estimate only around CalcVisibleNodeCount. For
		/// example, top 10 with 8 rows fitting and row 20: 18 &lt;= 20, so the top becomes 13.
		/// </summary>
		public virtual int MakeNodeVisible(TreeListNode node) {
			if(node == null) {
				return -1;
			}
			ExpandToRoot(node);
			int row = GetVisibleIndexByNode(node);
			if(row < 0) {
				return row;
			}
			if(row < TopVisibleNodeIndex) {
				TopVisibleNodeIndex = row;
			} else {
				rowAsFooterCount = GetRowsAsFootersCount(TopVisibleNodeIndex, row);
				int nodeCnt = ViewInfo.CalcVisibleNodeCount(TopVisibleNode);
				if(TopVisibleNodeIndex + nodeCnt <= row) {
					TopVisibleNodeIndex = row - nodeCnt + 1;
				}
				rowAsFooterCount = 0;
			}
			CheckIncreaseVisibleRows();
			return row;
		}
		/// <summary>
		/// Pulls the top index back by any extra rows that now fit below.
		/// </summary>
		protected internal virtual void CheckIncreaseVisibleRows() {
			if(ViewInfo.RowsInfo.IncreaseVisibleRows > 0)
				TopVisibleNodeIndex -= ViewInfo.RowsInfo.IncreaseVisibleRows;
		}
		/// <summary>
		/// Expands every ancestor but not the node itself.
		/// </summary>
		protected void ExpandToRoot(TreeListNode node) {
			if(node == null) return;
			BeginUpdate();
			try {
				for(TreeListNode n = node.ParentNode; n != null; n = n.ParentNode)
					n.Expanded = true;
			}
			finally { EndUpdate(); }
		}
		/// <summary>
		/// Adds the node plus every visible descendant reached through expanded, visible parents.
		/// </summary>
		void GetVisibleNodesCount(TreeListNode node, ref int count) {
			count++;
			if(node.HasChildren && node.Expanded && TreeListFilteringHelper.CheckTreeListNodeVisiblity(node)) {
				foreach(TreeListNode n in node.Nodes) {
					if(TreeListFilteringHelper.CheckTreeListNodeVisiblity(n))
						GetVisibleNodesCount(n, ref count);
				}
			}
		}
		/// <summary>
		/// The index is the rows taken by visible earlier siblings and their subtrees, plus 1 for
		/// the parent row, plus the parent's own index. For a third child of root row 0 with
		/// collapsed siblings, that is 2 + 1 + 0 = 3.
		/// </summary>
		public int GetVisibleIndexByNode(TreeListNode node) {
			if(!IsNodeVisible(node)) return -1;
			int count = 0;
			TreeListNodes owner = node.owner;
			int nodeIndex = owner.IndexOf(node);
			for(int i = nodeIndex - 1; i >= 0; i--) {
				if(TreeListFilteringHelper.CheckTreeListNodeVisiblity(owner[i]))
					GetVisibleNodesCount(owner[i], ref count);
			}
			node = owner.ParentNode;
			if(node == null) return count;
			count++;
			count += GetVisibleIndexByNode(node);
			return count;
		}
		public TreeListNode GetNodeByVisibleIndex(int index) {
			int count = 0;
			TreeListNode node = LocateNode(this.Nodes, ref count, index);
			return node;
		}
		/// <summary>
		/// Walks depth-first in display order, with count holding the rows passed so far. A
		/// negative or too-large index yields null.
		/// </summary>
		TreeListNode LocateNode(TreeListNodes nodes, ref int count, int index) {
			TreeListNode res = null;
			if(count > index) return res;
			for(int i = 0; i < nodes.Count; i++) {
				TreeListNode n = nodes[i];
				if(TreeListFilteringHelper.CheckTreeListNodeVisiblity(n)) {
					if(count == index) {
						res = n;
						break;
					}
					count++;
					if(n.HasChildren && n.Expanded) {
						res = LocateNode(n.Nodes, ref count, index);
						if(res != null) break;
					}
				}
			}
			return res;
		}
		bool IsLockExpandCollapse { get { return this.lockExpandCollapse != 0; } }
		/// <summary>
		/// Returns -1 during bulk expand or collapse so per-node index lookups are skipped.
		/// </summary>
		internal int GetNodeVisibleIndexOnExpand(TreeListNode node) {
			if(IsLockExpandCollapse) return -1;
			return GetVisibleIndexByNode(node);
		}
		public void InvokeMenuItemClick(TreeListMenuItemClickEventArgs e) {
			RaiseTreeListMenuItemClick(e);
		}
		/// <summary>
		/// ShowTreeListMenu handlers may replace or cancel the menu. contextMenuPoint is held while
		/// it shows so GetMouseUpEventArgs reports the mouse-up at the menu point, and it is reset
		/// in finally even if Show throws.
		/// </summary>
		protected internal void DoShowTreeListMenu(TreeListMenu menu, Point p) {
			TreeListMenuEventArgs e = new TreeListMenuEventArgs(menu, p, true);
			RaiseShowTreeListMenu(e);
			if(e.Menu == null || !e.Allow) return;
			contextMenuPoint = p;
			try {
				e.Menu.Show(p);
			}
			finally {
				contextMenuPoint = DragWindow.InvisiblePoint;
			}
		}
		MouseEventArgs GetMouseUpEventArgs(MouseEventArgs e) {
			if(contextMenuPoint != DragWindow.InvisiblePoint) {
				e = new MouseEventArgs(e.Button, e.Clicks, contextMenuPoint.X, contextMenuPoint.Y, e.Delta);
			}
			return e;
		}
		/// <summary>
		/// Keys the editor left unhandled go to the handler.
		/// </summary>
		protected override void RaiseEditorKeyDown(KeyEventArgs e) {
			base.RaiseEditorKeyDown(e);
			if(e.Handled) return;
			e.Handled = Handler.ProcessChildControlKey(e);
		}
		/// <summary>
		/// Arrow keys are always input keys, so the control receives them. Tab is forced off when
		/// CanUseTab is false, and other keys follow the base class.
		/// </summary>
		protected override bool IsInputKey(Keys key) {
			bool retVal = base.IsInputKey(key);
			switch(key) {
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					retVal = true;
					break;
				case Keys.Tab:
					if(!CanUseTab) retVal = false;
					break;
			}
			return retVal;
		}
		/// <summary>
		/// Every character is treated as input.
		/// </summary>
		protected override bool IsInputChar(char charCode) {
			return true;
		}
	}
}
