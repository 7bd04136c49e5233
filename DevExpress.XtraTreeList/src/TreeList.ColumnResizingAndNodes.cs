/*
 * Keeps column widths in step with the control's width and manages the node tree: appending,
 * moving, copying, deleting, reordering and finding nodes, plus summary values, preview text and
 * drag checks. Width code works on an ArrayList of ColumnWidthInfo entries that ResizeColumns and
 * SlightResize adjust in place and RestoreColumnsVisibleWidthes writes back to the visible
 * columns. Node operations usually run inside BeginUpdate with EndUpdate or CancelUpdate, set the
 * cached rowCount and allNodesCount to -1, and then resort the affected collection or call
 * LayoutChanged. Focus and selection are corrected after structural changes, and the focus and
 * selection events are raised only once the update block has closed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Printing;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Menu;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.Translation;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.Editors;
using DevExpress.XtraTreeList.Drawing;
using DevExpress.XtraTreeList.Configuration;
using DevExpress.XtraTreeList.Native;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Collections.Generic;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.XtraTreeList.Localization;

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient  {
		/// <summary>
		/// Spreads byUnits pixels as evenly as possible over the non-fixed columns from fromIndex
		/// rightwards, changing the Width of entries in widthInfo. For example, 10 units over 3
		/// resizable columns gives 3 each, and the remaining 1 goes to SlightResize.
		/// </summary>
		internal void ResizeColumns(int fromIndex, int byUnits, ArrayList widthInfo) {
			if(byUnits == 0) return;
			if(fromIndex < 0 || fromIndex > VisibleColumns.Count - 1) return;
			int fixedColumnsCount = GetFixedColumnsCountRight(fromIndex);
			int resizeColumnsCount = Math.Max(0, VisibleColumns.Count - fromIndex - fixedColumnsCount);
			if(resizeColumnsCount == 0) return;
			// Integer division truncates toward zero, so -7 over 3 columns gives -2 each with a
			// remainder of -1.
			int sumTotalColumnsCorrection = byUnits / resizeColumnsCount;
			int overSumTotalColumnsCorrection = byUnits - sumTotalColumnsCorrection * resizeColumnsCount;
			// The change is smaller than the number of resizable columns, so it can only be handed
			// out one pixel per column.
			if(sumTotalColumnsCorrection == 0) {
				SlightResize(overSumTotalColumnsCorrection, widthInfo);
				return;
			}
			foreach(ColumnWidthInfo info in widthInfo) {
				TreeListColumn column = info.Column;
				if(!column.IsOption(ColumnOptions.FixedWidth)) {
					// A column that would drop below MinWidth is clamped, and the part it could
					// not absorb is added to the remainder. For example, width 30, min 25 and a
					// correction of -10 leave the width at 25 and add -5 to the remainder.
					if(info.Width + sumTotalColumnsCorrection < column.MinWidth) {
						overSumTotalColumnsCorrection += sumTotalColumnsCorrection + (info.Width - column.MinWidth);
						info.Width = column.MinWidth;
					} else info.Width += sumTotalColumnsCorrection;
				}
			}
			if(overSumTotalColumnsCorrection != 0) {
				// A large remainder gets another round of even division. A small one is handed out
				// pixel by pixel.
				if(Math.Abs(overSumTotalColumnsCorrection) > VisibleColumns.Count - fromIndex) {
					ResizeColumns(fromIndex, overSumTotalColumnsCorrection, widthInfo);
					return;
				}
				SlightResize(overSumTotalColumnsCorrection, widthInfo);
			}
		}
		/// <summary>
		/// Moves each eligible column by one pixel in the sign of byUnits until the amount is used
		/// up. byUnits must be nonzero because direction divides by its absolute value, and
		/// ResizeColumns only calls this method with a nonzero amount.
		/// </summary>
		private void SlightResize(int byUnits, ArrayList widthInfo) {
			TreeListColumn column;
			int _byUnits = byUnits;
			int direction = byUnits / Math.Abs(byUnits);
			foreach(ColumnWidthInfo info in widthInfo) {
				if(_byUnits == 0) break;
				column = info.Column;
				// Fixed-width columns are skipped. A column that is shrinking stops once a further
				// pixel would take it below MinWidth.
				if(info.Width + direction >= column.MinWidth && !column.IsOption(ColumnOptions.FixedWidth)) {
					info.Width += direction;
					_byUnits -= direction;
				}
			}
			// Another pass runs only if this pass placed some pixels. When no column could change,
			// _byUnits still equals byUnits and the recursion ends with the rest undistributed.
			if(_byUnits != 0 && _byUnits != byUnits) SlightResize(_byUnits, widthInfo);
		}
		/// <summary>
		/// Recomputes the deepest indent level and refits the columns only when it grew. The check
		/// is skipped while lockUnbound is nonzero or the control is initializing.
		/// </summary>
		private void CorrectIndentWidth() {
			if(lockUnbound != 0 || IsIniting) return;
			int prevMaxIndents = viewInfo.ViewRects.MaxIndents;
			viewInfo.CalcMaxIndents();
			if(viewInfo.ViewRects.MaxIndents > prevMaxIndents)
				FitColumns();
		}
		/// <summary>
		/// True when the name matches the key, parent or image-index field name.
		/// </summary>
		private bool InServiceColumns(string serviceName) {
			return serviceName == KeyFieldName || serviceName == ParentFieldName || serviceName == ImageIndexFieldName;
		}
		/// <summary>
		/// Sums the smallest widths the columns from fromIndex to the end can take. Fixed-width
		/// columns count at their current visible width, because they cannot shrink.
		/// </summary>
		private int GetMinColumnsWidthRight(int fromIndex) {
			int res = 0;
			for(int i = fromIndex; i < VisibleColumns.Count; i++) {
				TreeListColumn col = VisibleColumns[i];
				if(col.IsOption(ColumnOptions.FixedWidth)) res += col.VisibleWidth;
				else res += VisibleColumns[i].MinWidth;
			}
			return res;
		}
		/// <summary>
		/// ResizeColumns subtracts this count so fixed columns are left out of the even division.
		/// </summary>
		private int GetFixedColumnsCountRight(int fromIndex) {
			int res = 0;
			for(int i = fromIndex; i < VisibleColumns.Count; i++) {
				if(VisibleColumns[i].IsOption(ColumnOptions.FixedWidth)) res++;
			}
			return res;
		}
		/// <summary>
		/// Writes the field directly, so non-fixed columns drop to MinWidth without going through
		/// the Width property.
		/// </summary>
		private void MinimizeVisibleWidthes() {
			for(int i = 0; i < VisibleColumns.Count; i++) {
				TreeListColumn col = VisibleColumns[i];
				if(!col.IsOption(ColumnOptions.FixedWidth))
					col.visibleWidth = col.MinWidth;
			}
		}
		/// <summary>
		/// Returns supposedIndex when that column can take focus. Otherwise it scans away from the
		/// current FocusedCellIndex in the direction of travel and returns the first focusable
		/// column. For example, with focus on 1, a non-focusable 2 and a focusable 3, it returns 3.
		/// </summary>
		private int GetNearestCanFocusedColumnIndex(int supposedIndex) {
			if(VisibleColumns.Count == 0 || TreeListDisposing) return -1;
			TreeListColumn supposedColumn = VisibleColumns[supposedIndex];
			int globalIndex = Math.Max(0, supposedIndex);
			int dir = 1;
			if(supposedColumn != null && supposedColumn.IsOption(ColumnOptions.CanFocused)) return supposedIndex;
			// The scan moves right when the target lies right of the current focus, and left
			// otherwise.
			dir = globalIndex > FocusedCellIndex ? 1 : -1;
			supposedIndex = globalIndex + dir;
			while(true) {
				// Reaching either edge clamps the index to that edge. The final checks below then
				// try that column and then the currently focused one, and return -1 if neither can
				// take focus.
				if(supposedIndex >= VisibleColumns.Count) {supposedIndex = VisibleColumns.Count - 1; break;}
				if(supposedIndex < 0) {supposedIndex = 0; break;}
				if(supposedIndex == globalIndex) break;
				TreeListColumn proposedColumn = VisibleColumns[supposedIndex];
				if(proposedColumn == null) break;
				supposedIndex = supposedIndex + dir;
				if(proposedColumn.IsOption(ColumnOptions.CanFocused)) return proposedColumn.VisibleIndex;
				else if(supposedIndex != globalIndex) continue;
				else break;
			}
			supposedColumn = VisibleColumns[supposedIndex];
			if(supposedColumn == null) return FocusedCellIndex;
			if(supposedColumn.IsOption(ColumnOptions.CanFocused)) return supposedIndex;
			supposedColumn = VisibleColumns[FocusedCellIndex];
			if(supposedColumn == null) return -1;
			if(supposedColumn.IsOption(ColumnOptions.CanFocused)) return FocusedCellIndex;
			return -1;
		}
		/// <summary>
		/// Copies the entries to consecutive visible columns starting at indexFrom, so al must be
		/// in visible order and must not run past the last column. The autoHeights cache, which is
		/// keyed by node, is then cleared.
		/// </summary>
		private void RestoreColumnsVisibleWidthes(int indexFrom, ArrayList al) {
			foreach(ColumnWidthInfo info in al) {
				VisibleColumns[indexFrom++].visibleWidth = info.Width;
			}
			autoHeights.Clear();
		}
		/// <summary>
		/// Resets the displayed widths from the stored Width values. RestoreColumnWidths below
		/// copies in the opposite direction.
		/// </summary>
		private void RestoreColumnsVisibleWidthes() {
			for(int i = 0; i < VisibleColumns.Count; i++) {
				TreeListColumn col = VisibleColumns[i];
				col.visibleWidth = col.Width;
			}
			autoHeights.Clear();
		}
		protected virtual void RestoreColumnWidths() {
			for(int i = 0; i < VisibleColumns.Count; i++) {
				TreeListColumn col = VisibleColumns[i];
				col.width = col.visibleWidth;
			}
			autoHeights.Clear();
		}
		/// <summary>
		/// An empty name is ignored while loading. Otherwise the column with that name is disposed
		/// unless PopulateServiceColumns is set. In bound mode the nodes are reloaded when the key
		/// or parent field changes, and then the columns are refitted.
		/// </summary>
		private void ServiceColumnChanged(ServiceColumnEnum servColumn, string columnName) {
			if(columnName == string.Empty && IsLoading) return;
			BeginUpdate();
			try {
				if(!IsSetOption(BehaviorOptionsFlags.PopulateServiceColumns)) {
					TreeListColumn column = Columns[columnName];
					if(column != null) column.Dispose();
				}
				if(!IsUnboundMode) {
					if(servColumn == ServiceColumnEnum.KeyFieldName || servColumn == ServiceColumnEnum.ParentFieldName) LoadNodes();
				}
				FitColumns();
			} finally { EndUpdate(); }
		}
		/// <summary>
		/// Root nodes are added without touching MaxIndents. A child marks its parent as having
		/// children, and its level, plus one when ShowRoot is set, can raise MaxIndents and force a
		/// layout pass.
		/// </summary>
		internal TreeListNode InternalCreateNode(int nodeID, TreeListNode parentNode) {
			TreeListNode CreateRootNode() {
				TreeListNode result = Nodes.add(nodeID);
				result.HasChildren = false;
				return result;
			}
			TreeListNode CreateChildNode(TreeListNode parent) {
				int newLevel;
				parent.HasChildren = true;
				TreeListNode result = parent.Nodes.add(nodeID);
				result.HasChildren = false;
				newLevel = result.Level + (IsSetOption(ViewOptionsFlags.ShowRoot) ? 1 : 0);
				if(viewInfo.ViewRects.MaxIndents < newLevel) {
					viewInfo.ViewRects.MaxIndents = newLevel;
					LayoutChanged();
				}
				return result;
			}
			if(parentNode == null) return CreateRootNode();
			return CreateChildNode(parentNode);
		}
		/// <summary>
		/// The three image indices are set inside one update block, so the control refreshes once
		/// instead of once per property.
		/// </summary>
		public virtual TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex,
															int stateImageIndex) 
		{
			TreeListNode result = AppendNode(nodeData, parentNodeId);
			if(result != null) {
				BeginUpdate();
				try {
					result.ImageIndex = imageIndex;
					result.SelectImageIndex = selectImageIndex;
					result.StateImageIndex = stateImageIndex;
				} finally { EndUpdate(); }
			}
			return result;
		}
		/// <summary>
		/// FindNodeByID searches the whole tree, and its result is passed on unchanged as the
		/// parent.
		/// </summary>
		public virtual TreeListNode AppendNode(object nodeData, int parentNodeId) {
			TreeListNode parentNode = FindNodeByID(parentNodeId);
			return AppendNode(nodeData, parentNode);
		}
		/// <summary>
		/// True when any column is visible (VisibleIndex is 0 or more) and can take focus.
		/// </summary>
		bool HasFocusedColumn {
			get { 
				foreach(TreeListColumn col in Columns)
					if(col.VisibleIndex >= 0 && col.IsOption(ColumnOptions.CanFocused)) return true;
				return false;
			}
		}
		/// <summary>
		/// Data.Append creates the node while list-change notifications are locked. A null result
		/// returns null, and the finally block still releases both locks.
		/// </summary>
		public virtual TreeListNode AppendNode(object nodeData, TreeListNode parentNode) {
			TreeListNode newNode = null;
			BeginUpdate();
			BeginLockListChanged();
			try {
				newNode = Data.Append(parentNode, nodeData);
				if(newNode == null) return null;
				if(parentNode != null) parentNode.HasChildren = true;
				rowCount = -1;
				allNodesCount = -1;
				DoSort(newNode.owner);
				viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
				// When this is the first root node, it becomes the focused and selected node, with
				// cell 0 focused only if some column can take focus.
				if(parentNode == null && Nodes.Count == 1) {
					ClearInternalSettings();
					focusedNode = newNode;
					focusedRowIndex = 0;
					focusedCellIndex = HasFocusedColumn ? 0 : -1;
					Selection.Set(newNode);
				}
			} finally {
				CancelLockListChanged();
				EndUpdate();
			}
			// The focus events are raised after EndUpdate so handlers see the finished layout. The
			// condition is checked again because the update block may have changed Nodes.
			if(parentNode == null && Nodes.Count == 1) {
				RaiseFocusedNodeChanged(null, FocusedNode);
				RaiseFocusedColumnChanged(0, -1);
			}
			return newNode;
		}
		public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode) {
			return MoveNode(sourceNode, destinationNode, false);
		}
		/// <summary>
		/// When modifySource is true, the new parent relation is written to the data source. DoSort
		/// returns false when it did not sort, and in that case the layout is refreshed directly.
		/// </summary>
		public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource) {
			bool result = MoveNodeCore(sourceNode, destinationNode, modifySource);
			if(result) {
				TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.owner;
				if(!DoSort(destinationNodes)) LayoutChanged();
			}
			return result;
		}
		/// <summary>
		/// Moves sourceNode into the destination's child collection, or into the root collection
		/// when destinationNode is null, after CanMove approves the move.
		/// </summary>
		protected internal virtual bool MoveNodeCore(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource) {
			if(!CanMove(sourceNode, destinationNode)) return false;
			TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			BeginUpdate();
			try  {
				sourceNode.owner.remove(sourceNode);
				destinationNodes._add(sourceNode);
				rowCount = -1;
				// owner still refers to the collection the node left, so this updates the former
				// parent's HasChildren from the count of the siblings that remain. owner is
				// reassigned only afterwards.
				if(sourceNode.ParentNode != null) sourceNode.ParentNode.HasChildren = sourceNode.owner.Count > 0;
				if(destinationNode != null) destinationNode.HasChildren = true;
				sourceNode.owner = destinationNodes;
			}
			finally {CancelUpdate();}
			// The update block ends with CancelUpdate, so any redraw here comes from
			// CorrectIndentWidth or the sort and layout call made by MoveNode.
			CorrectIndentWidth();
			if(lockUpdate == 0) CheckFocusedNode(sourceNode);
			if(modifySource) Data.SetParentRelation(sourceNode, sourceNode.ParentNode);
			return true;
		}
		public TreeListNode CopyNode(TreeListNode sourceNode, TreeListNode destinationNode, bool cloneChildren) {
			return CopyNode(sourceNode, destinationNode, cloneChildren, false);
		}
		public TreeListNode CopyNode(TreeListNode sourceNode, TreeListNode destinationNode, bool cloneChildren, bool modifySource) {
			TreeListNode result = CopyNodeCore(sourceNode, destinationNode, modifySource, cloneChildren);
			if(result != null) {
				TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.owner;
				if(!DoSort(destinationNodes)) LayoutChanged();
			}
			return result;
		}
		/// <summary>
		/// Clones sourceNode into the destination's children, or into the root collection. When
		/// modifySource is set, the clone's parent field is set to the destination's key, or to
		/// RootValue at root level. Children are cloned only on request.
		/// </summary>
		protected virtual TreeListNode CopyNodeCore(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource, bool cloneChildren) {
			if(sourceNode == null) return null;
			if(sourceNode.TreeList != this) return null;
			TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			rowCount = allNodesCount = -1;
			object parentKey = destinationNode == null ? RootValue : destinationNode[KeyFieldName];
			TreeListNode clonedNode = (TreeListNode)sourceNode.Clone();
			destinationNodes._add(clonedNode);
			clonedNode.owner = destinationNodes;
			if(destinationNode != null) destinationNode.HasChildren = true;
			if(lockUpdate == 0) CheckFocusedNode(sourceNode);
			if(modifySource) clonedNode[ParentFieldName] = parentKey;
			if(cloneChildren) CopyChildren(sourceNode, destinationNode, clonedNode);
			CorrectIndentWidth();
			return clonedNode;
		}
		/// <summary>
		/// Refuses a null source, a move onto itself, a move across trees, a move into the
		/// collection the node is already in, and a move under one of its own descendants, which
		/// would form a cycle.
		/// </summary>
		protected virtual bool CanMove(TreeListNode sourceNode, TreeListNode destinationNode) {
			if(sourceNode == null) return false;
			if(sourceNode == destinationNode) return false;
			TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			if(sourceNode.TreeList != destinationNodes.TreeList) return false;
			if(sourceNode.owner == destinationNodes) return false;
			if(destinationNode != null && destinationNode.HasAsParent(sourceNode)) return false;
			return true;
		}
		/// <summary>
		/// Unlike CanMove, this allows a destination in the same collection, but it requires the
		/// source to belong to this tree.
		/// </summary>
		protected virtual bool CanCloneChildren(TreeListNode sourceNode, TreeListNode destinationNode) {
			if(sourceNode == destinationNode) return false;
			TreeListNodes destinationNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			if(sourceNode.TreeList != this) return false;
			if(sourceNode.TreeList != destinationNodes.TreeList) return false;
			if(destinationNode != null && destinationNode.HasAsParent(sourceNode)) return false;
			return true;
		}
		private void CopyChildren(TreeListNode sourceNode, TreeListNode destinationNode, TreeListNode clonedNode) {
			if(CanCloneChildren(sourceNode, destinationNode)) {
				TreeListOperation operation = new TreeListOperationCloneChildren(clonedNode.Nodes, sourceNode.Nodes);
				NodesIterator.DoLocalOperation(operation, sourceNode.Nodes);
			}
			// HasChildren follows the clone's actual child count, including when cloning was
			// refused.
			clonedNode.HasChildren = clonedNode.Nodes.Count > 0;
		}
		public void DeleteNode(TreeListNode node) {
			InternalDeleteNode(node, true);
		}
		/// <summary>
		/// The cached counts are always reset. While lockListChanged is nonzero, as it is inside
		/// AppendNode and RemoveNodeDataRecord, the method then returns without deleting.
		/// </summary>
		protected internal virtual void InternalDeleteNode(TreeListNode node, bool modifySource) {
			if(node == null) return;
			rowCount = allNodesCount = -1;
			if(lockListChanged != 0) return;
			DeleteNode(node.Id, modifySource ? node : null, true);
		}
		/// <summary>
		/// deletingNodeID is set only while DeleteNodesGroup runs and is reset in finally.
		/// SelectionChanged is raised after EndUpdate, and only if the selection count changed.
		/// </summary>
		private void DeleteNode(int nodeId, TreeListNode dataSourceNode, bool deleteChildren) {
			deletingNodeID = nodeId;
			int oldSelectionCount = Selection.Count;
			BeginUpdate();
			try {
				DeleteNodesGroup(deletingNodeID, dataSourceNode, deleteChildren);
			} finally {
				deletingNodeID = -1;
				EndUpdate();
			}
			if(oldSelectionCount != Selection.Count) RaiseSelectionChanged();
		}
		void RemoveNodeDataRecord(TreeListNode node) {
			BeginUpdate();
			BeginLockListChanged();
			try {
				Data.Remove(node);
			}
			finally {
				CancelLockListChanged();
				CancelUpdate();
			}
		}
		/// <summary>
		/// The index is captured before removal so that CheckFocusedNodeRemoved can choose a
		/// neighbour. The order is children, selection, cached height, the node itself, the parent
		/// flag and then the indent depth.
		/// </summary>
		protected virtual void DeleteNodeCore(TreeListNode node, bool deleteChildren) {
			rowCount = allNodesCount = -1;
			int nIndex = node.owner.IndexOf(node);
			lockDelete++;
			try {
				BeginLockListChanged();
				BeginUpdate();
				try {
					RemoveNodeChildren(node, deleteChildren);
					if(Selection.Contains(node))
						Selection.InternalRemove(node);
					RemoveNodeHeight(node);
					node.owner.remove(node);
					if(node.ParentNode != null)
						node.ParentNode.HasChildren = node.owner.Count > 0;
					viewInfo.CalcMaxIndents();
				} finally {
					CancelLockListChanged();
					viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
					EndUpdate();
				}
				CheckFocusedNodeRemoved(node, nIndex);
				// owner is cleared only after the focus check, which may still need the node's
				// position. After this GetNodeIndex returns -1.
				node.owner = null;
			}
			finally { lockDelete--; }
		}
		protected internal void RemoveNodeHeight(TreeListNode node) {
			if(autoHeights.ContainsKey(node)) autoHeights.Remove(node);
		}
		/// <summary>
		/// Without deleteChildren, the children are moved to the root level instead of being
		/// deleted.
		/// </summary>
		protected virtual void RemoveNodeChildren(TreeListNode deletedNode, bool deleteChildren) {
			TreeListOperation operation = null;
			if(deleteChildren) operation = new TreeListOperationDeleteNodes(deletedNode, this);
			else operation = new TreeListOperationMoveChildNodesToRoot(deletedNode);
			NodesIterator.DoLocalOperation(operation, deletedNode.Nodes);
		}
		public int GetNodeIndex(TreeListNode node) {
			if(node == null) return -1;
			if(node.owner == null) return -1;
			return node.owner.IndexOf(node);
		}
		/// <summary>
		/// The target is clamped to the range 0 to Count-1. For example, with 4 nodes, moving index
		/// 0 to 10 clamps to 3. After the removal the count is 3, so the node is appended at the
		/// end.
		/// </summary>
		public void SetNodeIndex(TreeListNode node, int index) {
			if(node == null) return;
			if(node.owner == null) return;
			int fromIndex = node.owner.IndexOf(node);
			index = Math.Min(node.owner.Count - 1, Math.Max(index, 0));
			if(fromIndex == -1 || index == fromIndex) return;
			node.owner.remove(node);
			if(index == node.owner.Count)
				node.owner._add(node);
			else
				node.owner._insert(index, node);
			CheckFocusedNode();
			if(!DoSort(node.owner)) LayoutChanged();
		}
		public virtual void SetDefaultRowHeight() {
			RowHeight = -1;
		}
		/// <summary>
		/// A node is visible here when every ancestor is expanded, so a root node is always
		/// visible.
		/// </summary>
		public static bool IsNodeVisible(TreeListNode node) {
			if(node == null) return false;
			for(TreeListNode parentNode = node.ParentNode; parentNode != null; parentNode = parentNode.ParentNode) {
				if(!parentNode.Expanded) return false;
			}
			return true;
		}		
		public TreeListNode FindNodeByID(int nodeID) {
			TreeListOperationFindNodeByID operation = new TreeListOperationFindNodeByID(nodeID);
			nodesIterator.DoOperation(operation);
			return operation.Node;
		}
		public TreeListNode FindNodeByKeyID(object keyID) {
			return FindNodeByFieldCell(KeyFieldName, keyID);
		}
		protected internal TreeListNode FindNodeByParentID(object parentID) {
			return FindNodeByFieldCell(ParentFieldName, parentID);
		}
		/// <summary>
		/// A null key, a DBNull key or a field unknown to the data layer returns null without
		/// walking the tree.
		/// </summary>
		protected TreeListNode FindNodeByFieldCell(string fieldName, object cellValue) {
			if(cellValue == null || cellValue == DBNull.Value || !Data.IsValidColumnName(fieldName))
				return null;
			TreeListOperationFindNodeByFieldVal operation = new TreeListOperationFindNodeByFieldVal(cellValue, fieldName);
			nodesIterator.DoOperation(operation);
			return operation.Node;
		}
		public void ClearNodes() {
			Nodes.Clear();
		}
		/// <summary>
		/// Runs only in unbound mode. The collection is walked from the end so that each deletion
		/// leaves the indices still to be visited unchanged.
		/// </summary>
		protected internal virtual void OnClearNodes(TreeListNodes nodes) {
			if(!IsUnboundMode) return;
			if(nodes == this.Nodes)
				Data.Clear();
			for(int i = nodes.Count - 1; i > -1; i--) {
				DeleteNode(nodes[i]);
			}
		}
		/// <summary>
		/// Clearing the root collection empties the selection. Clearing a child collection removes
		/// only its nodes from the selection. Focus is dropped when it was inside the cleared
		/// branch, and the events report the previous node and cell.
		/// </summary>
		protected internal virtual void OnClearNodesComplete(TreeListNodes nodes) {
			if(nodes == this.Nodes)
				Selection.Clear();
			else {
				TreeListOperation operation = new TreeListOperationDeleteNodeFromSelection(Selection);
				BeginUpdate();
				try { 
					NodesIterator.DoLocalOperation(operation, nodes);
				}
				finally { CancelUpdate(); }
			}
			rowCount = -1;
			autoHeights.Clear();
			if(FocusedNode != null && FocusedNode.HasAsParent(nodes.ParentNode)) {
				TreeListNode prevNode = FocusedNode;
				focusedRowIndex = -1;
				focusedNode = null;
				int prevIndex = focusedCellIndex;
				focusedCellIndex = -1;
				RaiseFocusedNodeChanged(prevNode, null);
				RaiseFocusedColumnChanged(-1, prevIndex);
			}
			viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			LayoutChanged();
		}
		/// <summary>
		/// Validates only when the focused node's data was modified. An invalid result is thrown as
		/// a WarningException and handled by the same catch as errors from EndCurrentEdit. The
		/// handler's Ignore mode returns true, any other mode returns false, a HideException
		/// returns false, and the rows are always refreshed.
		/// </summary>
		protected virtual bool CheckValidateFocusNode() {
			if(!isFocusedNodeDataModified || FocusedNode == null) return true;
			try {
				ValidateNodeEventArgs e = new ValidateNodeEventArgs(FocusedNode);
				RaiseValidateNode(e);
				if(!e.Valid) throw new WarningException(e.ErrorText);
				EndCurrentEdit();
			}
			catch(Exception e) {
				try {
					InvalidNodeExceptionEventArgs treeListNodeExceptionEventArgs = new InvalidNodeExceptionEventArgs(e, e.Message + TreeListLocalizer.Active.GetLocalizedString(TreeListStringId.InvalidNodeExceptionText), FocusedNode);
					RaiseInvalidNodeException(treeListNodeExceptionEventArgs);
					if(treeListNodeExceptionEventArgs.ExceptionMode == ExceptionMode.Ignore) return true;
					return false;
				}
				catch(HideException) { return false; }
				finally {
					RefreshRowsInfo();
				}
			}
			return true;
		}
		// Load Methods
		bool LoadAll() {
			// Builds every node from the data source in one pass. LoadRoot and LoadChildren do no
			// work and only return true.
			Data.CreateNodes(null);
			return true;
		}
		bool LoadRoot() {
			return true;
		}
		bool LoadChildren(TreeListNode node) {
			return true;
		}
		/// <summary>
		/// Does nothing while reloads are locked. After rebuilding, it recomputes the indent depth
		/// and raises NodesReloaded.
		/// </summary>
		void LoadNodes() {
			if(lockReloadNodes != 0) return;
			BeginUpdate();
			try {
				LoadAll();
			}
			finally {EndUpdate();}
			viewInfo.CalcMaxIndents();
			RaiseNodesReloaded();
		}
		public virtual void LockReloadNodes() {
			if(IsUnboundMode) return;
			lockReloadNodes++;
		}
		/// <summary>
		/// Only bound mode counts locks, and the pending reload runs when the counter returns to
		/// zero.
		/// </summary>
		public virtual void UnlockReloadNodes() {
			if(IsUnboundMode) return;
			if(--lockReloadNodes == 0) ReloadNodes();
		}
		void NodeImageChanged(TreeListNode node) {
			RefreshRowsInfo();
		}
		/// <summary>
		/// Only value types are converted, so a string or DBNull gives -1. Convert.ToInt32 rounds,
		/// so 2.6 gives 3.
		/// </summary>
		protected virtual int GetImageIndexFromDataSource(TreeListNode node) {
			if(node == null) return -1;
			object val = node[ImageIndexFieldName];
			int ind = -1;
			if(val != null)
				if(val.GetType().IsValueType) ind = Convert.ToInt32(val);
			return ind;
		}
		/// <summary>
		/// The preview-field text is the default, and a handler may replace it through the ref
		/// parameter. The print variant below raises its own event instead.
		/// </summary>
		internal string InternalGetPreviewText(TreeListNode node) {
			if(node == null) return "";
			string tag = GetNativePreviewText(node);
			RaiseGetPreviewText(node, ref tag);
			return tag;
		}
		internal string InternalGetPrintPreviewText(TreeListNode node) {
			if(node == null) return "";
			string tag = GetNativePreviewText(node);
			RaiseGetPrintPreviewText(node, ref tag);
			return tag;
		}
		/// <summary>
		/// Empty when no preview field is set.
		/// </summary>
		string GetNativePreviewText(TreeListNode node) {
			string tag = "";
			if(PreviewFieldName != null && PreviewFieldName != "")
				tag = node.GetDisplayText(PreviewFieldName);
			return tag;
		}		
		/// <summary>
		/// Dragging is allowed by default, and a BeforeDragNode handler can set the flag to false.
		/// </summary>
		internal bool InternalGetCanDragNode(TreeListNode node) {
			bool canDrag = true;
			RaiseBeforeDragNode(node, ref canDrag);
			return canDrag;
		}
		internal void InternalAfterDragNode(TreeListNode node) {
			RaiseAfterDragNode(node);
		}
		/// <summary>
		/// Custom summaries for printing come from the print-specific event. Every other type is
		/// calculated as it is on screen.
		/// </summary>
		internal object GetPrintSummaryValue(TreeListNodes nodes, TreeListColumn col, SummaryItemType item, bool recursively) {
			if(nodes == null || col == null) return null;
			if(item == SummaryItemType.Custom) {
				object result = null;
				RaiseGetPrintCustomSummaryValue(nodes, col, ref result);				
				return result;
			}
			return GetSummaryValue(nodes, col, item, recursively);
		}
		/// <summary>
		/// A recursive Count returns AllNodesCount, the count of the whole tree rather than of the
		/// nodes passed in. Sum, Min, Max and Average walk the nodes with an operation, and any
		/// other type returns null.
		/// </summary>
		internal object GetSummaryValue(TreeListNodes nodes, TreeListColumn col, SummaryItemType item, bool recursively) {
			if(nodes == null || col == null) return null;
			TreeListOperationCalcSummary operation = null;
			switch(item) {
				case SummaryItemType.Count:
					if(recursively) return AllNodesCount;
					return nodes.Count;
				case SummaryItemType.Sum:
					operation = new TreeListOperationCalcSummarySum(col, item, recursively);
					break;
				case SummaryItemType.Min:
				case SummaryItemType.Max:
					operation = new TreeListOperationCalcSummaryMinMax(col, item, recursively);
					break;
				case SummaryItemType.Average:
					operation = new TreeListOperationCalcSummaryAverage(col, item, recursively);
					break;
				case SummaryItemType.Custom:
					object result = null;
					RaiseGetCustomSummaryValue(nodes, col, ref result);
					return result;
			}
			if(operation != null) {
				nodesIterator.DoLocalOperation(operation, nodes);
				return operation.Result;
			}
			return null;
		}
		/// <summary>
		/// Converts the group footers between two visible rows into an equivalent number of rows.
		/// The result is 0 unless row footers are shown and indexFrom is valid and less than
		/// indexTo.
		/// </summary>
		protected int GetRowsAsFootersCount(int indexFrom, int indexTo) {
			int result = 0;
			if(IsSetOption(ViewOptionsFlags.ShowRowFooterSummary) && indexFrom < indexTo && indexFrom != -1) {
				TreeListNode node1 = GetNodeByVisibleIndex(indexFrom);
				TreeListNode node2 = GetNodeByVisibleIndex(indexTo);
				int nodesCount = GetVisibleParentNodesCount(node1, node2);
				// Convert.ToInt32 rounds the footer-to-row height ratio. For example, 40 / 18 ≈
				// 2.22 rounds to 2, and with 3 parent nodes the result is 6.
				result = nodesCount * Convert.ToInt32(((float)viewInfo.RC.groupFooterHeight) / ((float)viewInfo.RowHeight));
			}
			return result;
		}
	}
}
