/*
 * Keeps the columns of a tree list sized to fit the client area and adds, moves, copies, deletes
 * and clears its nodes. A width change takes a snapshot of ColumnWidthInfo entries for the visible
 * columns from some index onward. An even share of the pixel change goes to each entry, leftover
 * pixels are handed out one at a time by SlightResize, and the snapshot is written back into
 * VisibleWidth. Node operations run between BeginUpdate and EndUpdate or CancelUpdate, often
 * inside a list-change lock. Afterwards they reset counters, clear cached auto heights, re-sort
 * and refresh the layout, while counters such as lockScrollUpdate, lockDelete and
 * focusedNodeChangedCounter hold back reactions until a change is done.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraPrinting;

using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, DevExpress.Utils.Serializing.IXtraSerializable, DevExpress.XtraEditors.INavigatableControl, 
		IToolTipControlClient, IAppearanceOwner, DevExpress.LookAndFeel.ISupportLookAndFeel,
		DevExpress.Utils.Menu.IDXManagerPopupMenu, DevExpress.Accessibility.IAccessibleGrid, 
		DevExpress.Utils.Serializing.IXtraSerializableLayout
	{
		#region Column Resizing
		/// <summary>
		/// Sets every column to -1 first, so a column missing from VisibleColumns ends up with no
		/// visible position. The rest are then numbered in the order VisibleColumns already has.
		/// </summary>
		internal void RefreshVisibleColumnsIndexes() {
			for(int i = 0; i < Columns.Count; i++) {
				TreeListColumn column = Columns[i];
				column.visibleIndex = -1;
			}
			for(int i = 0; i < VisibleColumns.Count; i++) {
				TreeListColumn column = VisibleColumns[i];
				column.visibleIndex = i;
			}
		}
		/// <summary>
		/// Rebuilds VisibleColumns from Columns, leaving out any column with a negative
		/// VisibleIndex and setting it to -1. The rest are sorted by their current index and
		/// renumbered without gaps, so indexes 5, 2 and -3 become 1, 0 and -1.
		/// </summary>
		protected internal virtual void NormalizeVisibleColumnIndices() {
			VisibleColumns.Clear();
			foreach(TreeListColumn column in Columns) {
				if(column.VisibleIndex < 0) {
					column.visibleIndex = -1;
					continue;
				}
				VisibleColumns.Add(column);
			}
			VisibleColumns.Sort(new VisibleColumnIndexComparer());
			for(int i = 0; i < VisibleColumnCount; i++) {
				(VisibleColumns[i]).visibleIndex = i;
			}
		}
		/// <summary>
		/// Returns null when indexFrom is past the last visible column, which ResizeColumns treats
		/// as nothing to resize.
		/// </summary>
		internal ArrayList CreateColumnWidthesList(int indexFrom) {
			if(indexFrom >= VisibleColumns.Count)
				return null;
			ArrayList al = new ArrayList();
			for(int i = indexFrom; i < VisibleColumns.Count; i++)
				al.Add(new ColumnWidthInfo(VisibleColumns[i]));
			return al;
		}
		/// <summary>
		/// Resets each visible width to the stored Width first, so an earlier auto-fit does not
		/// pile up on top of this one. In auto-width mode it then spreads the gap between the
		/// client width and the column total over all columns. The finally block lowers
		/// lockScrollUpdate even after the early return taken when auto-width is off.
		/// </summary>
		protected virtual void FitColumns() {
			BeginUpdate();
			lockScrollUpdate ++;
			try {
				RestoreColumnsVisibleWidthes();
				if(!IsAutoWidth) {
					return;
				}
				if(!CheckMinColumnWidthes()) {
					this.ViewInfo.CalcColumnTotalWidth();
					// The gap can be negative: with ClientWidth 500 and a column total of 620,
					// byUnits is -120, and the columns shrink.
					int byUnits = ClientWidth - this.ViewInfo.ViewRects.ColumnTotalWidth;
					ResizeColumns(0, byUnits);
				}
			}
			finally {
				this.ViewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
				lockScrollUpdate --;
				CancelUpdate();
			}
		}
		/// <summary>
		/// Counts fixed-width columns at their current width and all others at MinWidth. If these
		/// plus the indicator are wider than the client area, it shows the horizontal scroll bar
		/// over the minimum total and shrinks the non-fixed columns to MinWidth. It then returns
		/// true, so FitColumns skips the even resize.
		/// </summary>
		bool CheckMinColumnWidthes() {
			bool result = false;
			int minColumnsWidthRight = GetMinColumnsWidthRight(0, false);
			int free = ClientWidth - minColumnsWidthRight - ViewInfo.ViewRects.IndicatorWidth;
			if(free < 0) {
				scrollInfo.HScroll.Visible = true;
				scrollInfo.HScrollRange = minColumnsWidthRight;
				scrollInfo.HScroll.LargeChange = ClientWidth;
				MinimizeVisibleWidthes();
				result = true;
			}
			return result;
		}
		internal void ResizeColumnOnBestFit(int index, int byUnits) {
			// The upper limit is byUnits plus the minimum the columns to the right need. The clamp
			// in ResizeColumn therefore keeps byUnits as it is, unless every column to the right
			// is fixed-width and their minimum is computed the other way.
			ResizeColumn(index, byUnits, byUnits + GetMinColumnsWidthRight(index + 1, false));
		}
		/// <summary>
		/// In auto-width mode the last visible column cannot be resized directly, because it
		/// absorbs the change; hence the upper bound of count minus 2. Any growth is taken back
		/// from the columns to the right, and RestoreColumnWidths then commits the visible widths
		/// into Width. The width-changed event is raised after EndUpdate.
		/// </summary>
		protected internal virtual void ResizeColumn(int index, int byUnits, int maxPossibleWidth) {
			if(byUnits == 0)
				return;
			if(index < 0 || index > VisibleColumnCount - (IsAutoWidth ? 2 : 1))
				return;
			TreeListColumn column = VisibleColumns[index];
			if(IsAutoWidth && scrollInfo.HScrollVisible)
				return;
			BeginUpdate();
			try {
				// For example, with VisibleWidth 60, MinWidth 20 and byUnits -50, byUnits becomes
				// -40, and the column ends at exactly 20.
				if(column.VisibleWidth + byUnits < column.MinWidth) {
					byUnits = column.MinWidth - column.VisibleWidth;
				}
				int fromIndex = index + 1;
				if(IsAutoWidth && byUnits > 0) {
					// If every column to the right is fixed-width, ResizeColumns will resize them
					// anyway, so their minimum is counted from MinWidth instead of their current
					// width.
					int minColumnsWidthRight = GetMinColumnsWidthRight(fromIndex, GetFixedColumnsCountRight(fromIndex) == VisibleColumns.Count - fromIndex);
					byUnits = System.Math.Min(byUnits, maxPossibleWidth - minColumnsWidthRight);
				}
				column.SetVisibleWidth(column.VisibleWidth + byUnits);
				if(IsAutoWidth)
					ResizeColumns(fromIndex, -byUnits);
				RestoreColumnWidths();
			}
			finally {
				this.ViewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
				EndUpdate();
				RaiseColumnWidthChanged (column);
			}
		}
		/// <summary>
		/// Visible widths change only when the snapshot is written back, after the whole change has
		/// been spread over it.
		/// </summary>
		protected void ResizeColumns(int fromIndex, int byUnits) {
			ArrayList al = CreateColumnWidthesList(fromIndex);
			if(al == null) return;
			ResizeColumns(fromIndex, byUnits, al);
			RestoreColumnsVisibleWidthes(fromIndex, al);
		}
		internal void ResizeColumns(int fromIndex, int byUnits, ArrayList widthInfo) {
			ResizeColumns(fromIndex, byUnits, widthInfo, 0);
		}
		/// <summary>
		/// The pixels go only to non-fixed columns, unless there are none, in which case the
		/// fixed-width ones are used. dx is the even share and rest the remainder. For example, 10
		/// pixels over 3 columns give each column 3, and SlightResize places the last 1. A column
		/// that would drop below MinWidth is clamped, and the pixels it could not give up are added
		/// to rest.
		/// </summary>
		internal void ResizeColumns(int fromIndex, int byUnits, ArrayList widthInfo, int oldDx) {
			if(byUnits == 0)
				return;
			if(fromIndex < 0 || fromIndex > VisibleColumns.Count - 1)
				return;
			int availableColumnCount = GetFixedColumnsCountRight(fromIndex);
			int resizableCount = System.Math.Max(0, VisibleColumns.Count - fromIndex - availableColumnCount);
			bool resizable = resizableCount == 0;
			if(resizable) resizableCount = availableColumnCount;
			if(resizableCount == 0) return;
			int dx = byUnits / resizableCount;
			int rest = byUnits - dx * resizableCount;
			if(dx == 0 || dx == oldDx) {
				SlightResize(rest, widthInfo);
				return;
			}
			TreeListColumn column;
			foreach(ColumnWidthInfo info in widthInfo) {
				column = info.Column;
				if(!column.OptionsColumn.FixedWidth || resizable) {
					if(info.Width + dx < column.MinWidth) {
						// For example, with Width 30, MinWidth 25 and dx -10, the width becomes
						// 25, and rest grows by -10 + 5 = -5, the share this column could not
						// absorb.
						rest += dx + (info.Width - column.MinWidth);
						info.Width = column.MinWidth;
					} else {
						info.Width += dx;
					}
				}
			}
			if(rest != 0) {
				// A remainder larger than the number of columns is spread again as a new even
				// share. Passing dx as oldDx falls back to one-pixel steps if the same share comes
				// out again, which ends the recursion.
				if(System.Math.Abs(rest) > VisibleColumns.Count - fromIndex) {
					ResizeColumns(fromIndex, rest, widthInfo, dx);
					return;
				} else{
					SlightResize(rest, widthInfo);
				}
			}
		}
		/// <summary>
		/// Moves one pixel into each non-fixed column that stays at or above MinWidth, in snapshot
		/// order, until the pixels are used up. Passes repeat only while a pass made progress, so
		/// pixels that no column can take are dropped. For example, -3 over two columns that can
		/// shrink gives -2 and -1.
		/// </summary>
		void SlightResize(int byUnits, ArrayList widthInfo) {
			if(byUnits == 0) return;
			TreeListColumn column;
			int rest = byUnits;
			int dx = byUnits/System.Math.Abs(byUnits);
			foreach(ColumnWidthInfo info in widthInfo) {
				if(rest == 0) break;
				column = info.Column;
				if(info.Width + dx >= column.MinWidth && !column.OptionsColumn.FixedWidth) {
					info.Width += dx;
					rest -= dx;
				}
			}
			if(rest != 0 && rest != byUnits)
				SlightResize(rest, widthInfo);
		}
		#endregion
		protected bool IsUnboundLoad {
			get { return !(lockUnbound == 0); }
		}
		void CorrectIndentWidth() {
			// Refits the columns only when the deepest indent grew, because wider indents take
			// room from the columns. This is skipped during unbound loading and initialization.
			if(IsUnboundLoad || IsIniting) return;
			int old = ViewInfo.ViewRects.MaxIndents;
			ViewInfo.CalcMaxIndents();
			if(ViewInfo.ViewRects.MaxIndents > old) {
				FitColumns();
			}
		}
		bool InServiceColumns(string serviceName) {
			return serviceName == KeyFieldName || serviceName == ParentFieldName || serviceName == ImageIndexFieldName;
		}
		/// <summary>
		/// Fixed-width columns count at their current VisibleWidth, unless ignoreFixedWidth is set;
		/// all others count at MinWidth.
		/// </summary>
		int GetMinColumnsWidthRight(int fromIndex, bool ignoreFixedWidth) {
			int result = 0;
			for(int i = fromIndex; i < VisibleColumns.Count; i++) {
				TreeListColumn column = VisibleColumns[i];
				if(column.OptionsColumn.FixedWidth && !ignoreFixedWidth) result += column.VisibleWidth;
				else result += VisibleColumns[i].MinWidth;
			}
			return result;
		}
		int GetFixedColumnsCountRight(int fromIndex) {
			int result = 0;
			for(int i = fromIndex; i < VisibleColumns.Count; i++) {
				if(VisibleColumns[i].OptionsColumn.FixedWidth) result ++;
			}
			return result;
		}
		void MinimizeVisibleWidthes() {
			for(int i = 0; i < VisibleColumns.Count; i ++) {
				TreeListColumn column = VisibleColumns[i];
				if(!column.OptionsColumn.FixedWidth)
					column.SetVisibleWidth(column.MinWidth);
			}
		}
		/// <summary>
		/// Callers must pass an index inside VisibleColumns, because it is read before it is
		/// clamped. If that column cannot take focus, the search moves away from FocusedCellIndex
		/// and returns the first focusable column. For example, with column 2 unfocusable, focus on
		/// 1 and supposedIndex 2, it checks column 3. At an edge it tries the edge column, then the
		/// current focused column, and returns -1 if neither can take focus.
		/// </summary>
		int GetNearestCanFocusedColumnIndex(int supposedIndex) {
			if(VisibleColumns.Count == 0 || TreeListDisposing) return -1;
			TreeListColumn column = VisibleColumns[supposedIndex];
			int cur = System.Math.Max(0, supposedIndex);
			int d = 1;
			if(column != null && column.OptionsColumn.AllowFocus) return supposedIndex;
			d = cur > FocusedCellIndex ? 1 : -1;
			supposedIndex = cur + d;
			while(true) {
				if(supposedIndex >= VisibleColumns.Count) {supposedIndex = VisibleColumns.Count - 1; break;}
				if(supposedIndex < 0) {supposedIndex = 0; break;}
				if(supposedIndex == cur) break;
				TreeListColumn col = VisibleColumns[supposedIndex];
				if(col == null) break;
				supposedIndex += d;
				if(!col.OptionsColumn.AllowFocus) {
					if(supposedIndex != cur) continue;
					break;
				}
				return col.VisibleIndex;
			}
			column = VisibleColumns[supposedIndex];
			if(column == null) return FocusedCellIndex;
			if(column.OptionsColumn.AllowFocus) return supposedIndex;
			column = VisibleColumns[FocusedCellIndex];
			if(column == null) return -1;
			if(column.OptionsColumn.AllowFocus) return FocusedCellIndex;
			return -1;
		}
		/// <summary>
		/// Writes the snapshot back in order, starting at indexFrom. Auto heights are cleared
		/// because row heights can depend on column widths.
		/// </summary>
		void RestoreColumnsVisibleWidthes(int indexFrom, ArrayList al) {
			foreach(ColumnWidthInfo info in al)
				VisibleColumns[indexFrom++].SetVisibleWidth(info.Width);
			ClearAutoHeights();
		}
		/// <summary>
		/// Copies stored Width into VisibleWidth, dropping uncommitted visible changes;
		/// RestoreColumnWidths below copies the other way.
		/// </summary>
		void RestoreColumnsVisibleWidthes() {
			for(int i = 0; i < VisibleColumns.Count; i ++) {
				TreeListColumn column = VisibleColumns[i];
				column.SetVisibleWidth(column.Width);
			}
			ClearAutoHeights();
		}
		/// <summary>
		/// Commits each visible width into the stored width, so later refits start from the width
		/// the user set.
		/// </summary>
		protected virtual void RestoreColumnWidths() {
			for(int i = 0; i < VisibleColumns.Count; i ++) {
				TreeListColumn column = VisibleColumns[i];
				column.width = column.VisibleWidth;
			}
			ClearAutoHeights();
		}
		void ServiceColumnChanged(ServiceColumnEnum servColumn, string columnName) {
			// Ignores an empty field name and calls made while loading. Unless
			// PopulateServiceColumns is set, it disposes the column bound to the field and
			// renumbers the handles. In bound mode, a change to the key or parent field reloads
			// and re-sorts the nodes, because they define the hierarchy.
			if(columnName == string.Empty || IsLoading) return;
			BeginUpdate();
			try {
				if(!OptionsBehavior.PopulateServiceColumns) {
					TreeListColumn column = this.Columns[columnName];
					if(column != null) column.Dispose();
					RecalcColumnHandles();
				}
				if(!IsUnboundMode)
					if(servColumn == ServiceColumnEnum.KeyFieldName || servColumn == ServiceColumnEnum.ParentFieldName) {
						LoadNodes();
						DoSort(Nodes, true);
					}
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Handles follow the position in Columns, so they stay in sequence after a column is
		/// disposed.
		/// </summary>
		protected internal void RecalcColumnHandles() {
			int i = 0;
			foreach(TreeListColumn c in Columns) {
				c.columnHandle = i++;
			}
		}
		/// <summary>
		/// A root node leaves the indent depth unchanged. A child marks its parent as having
		/// children and raises MaxIndents when its Level plus the root indent exceeds it. For
		/// example, Level 3 with ShowRoot needs 4, which triggers a layout refresh.
		/// </summary>
		internal TreeListNode InternalCreateNode(int nodeID, TreeListNode parentNode) {
			TreeListNode res;
			if(parentNode == null) {
				res = Nodes.add(nodeID);
				res.HasChildren = false;
				return res;
			}
			parentNode.HasChildren = true;
			res = parentNode.Nodes.add(nodeID);
			res.HasChildren = false;
			int requiredWidth = res.Level + (OptionsView.ShowRoot ? 1 : 0) ;
			if(viewInfo.ViewRects.MaxIndents < requiredWidth) {
				viewInfo.ViewRects.MaxIndents = requiredWidth;
				LayoutChanged();
			}
			return res;
		}
		public virtual TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex) {
			TreeListNode node = AppendNode(nodeData, parentNodeId);
			if(node != null) {
				BeginUpdate();
				try {
					node.ImageIndex = imageIndex;
					node.SelectImageIndex = selectImageIndex;
					node.StateImageIndex = stateImageIndex;
				} finally {
					EndUpdate();
				}
			}
			return node;
		}
		/// <summary>
		/// If no node has parentNodeId, FindNodeByID gives null, which is passed on as the parent.
		/// </summary>
		public virtual TreeListNode AppendNode(object nodeData, int parentNodeId) {
			TreeListNode parentNode = FindNodeByID(parentNodeId);
			return AppendNode(nodeData, parentNode);
		}
		/// <summary>
		/// True when at least one column is both visible and focusable.
		/// </summary>
		bool HasFocusedColumn {
			get {
				foreach(TreeListColumn column in Columns) {
					if(column.VisibleIndex <= -1 || !column.OptionsColumn.AllowFocus) continue;
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Holds an update batch and a list-change lock while the record is appended and the owning
		/// collection is re-sorted. When this is the first root node, focus, focused row 0, the
		/// first cell and the selection are set directly. The focus events for that case are raised
		/// only after the locks are released.
		/// </summary>
		public virtual TreeListNode AppendNode(object nodeData, TreeListNode parentNode) {
			TreeListNode res = null;
			BeginUpdate();
			BeginLockListChanged();
			try {
				res = Data.Append(parentNode, nodeData);
				if(res == null) {
					return null;
				}
				if(parentNode != null)
					parentNode.HasChildren = true;
				ResetNodesCounters();
				ClearAutoHeights(true);
				DoSort(res.owner, false);
				viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
				if(parentNode == null && Nodes.Count == 1) {
					ClearInternalSettings();
					SetFocusedNodeCore(res);
					SetFocusedRowIndexCore(0);
					focusedCellIndex = HasFocusedColumn ? 0 : -1;
					Selection.Set(res);
				} else {
					if(OptionsBehavior.AutoFocusNewNode)
						FocusedNode = res;
				}
			}
			finally {
				CancelLockListChanged();
				EndUpdate();
			}
			if(parentNode == null && Nodes.Count == 1) {
				RaiseFocusedNodeChanged(null, FocusedNode);
				RaiseFocusedColumnChanged(0, -1);
			}
			return res;
		}
		public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode) {
			return MoveNode(sourceNode, destinationNode, false);
		}
		/// <summary>
		/// After a move, it re-sorts the collection that holds the destination node, or the root
		/// nodes when the destination is null; when nothing was sorted, it refreshes the layout
		/// instead.
		/// </summary>
		public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource) {
			bool res = MoveNodeCore(sourceNode, destinationNode, modifySource);
			if(res) {
				ClearAutoHeights(true);
				TreeListNodes nodes = destinationNode == null ? Nodes : destinationNode.owner;
				if(!DoSort(nodes, true))
					LayoutChanged();
			}
			return res;
		}
		/// <summary>
		/// The old parent's HasChildren is computed before owner is reassigned, while
		/// sourceNode.owner still refers to the old collection. The indent check and the focus
		/// check run after the batch. The focus check runs only when no outer update is open.
		/// </summary>
		protected internal virtual bool MoveNodeCore(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource) {
			if(!CanMove(sourceNode, destinationNode))
				return false;
			TreeListNodes destNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			BeginUpdate();
			try {
				sourceNode.owner.remove(sourceNode);
				destNodes._add(sourceNode);
				ResetRowCount();
				if(sourceNode.ParentNode != null)
					sourceNode.ParentNode.HasChildren = sourceNode.owner.Count > 0;
				if(destinationNode != null)
					destinationNode.HasChildren = true;
				sourceNode.owner = destNodes;
			} finally {
				CancelUpdate();
			}
			CorrectIndentWidth();
			if(lockUpdate == 0)
				CheckFocusedNode(sourceNode);
			if(modifySource)
				Data.SetParentRelation(sourceNode, sourceNode.ParentNode);
			return true;
		}
		public TreeListNode CopyNode(TreeListNode sourceNode, TreeListNode destinationNode, bool cloneChildren) {
			return CopyNode(sourceNode, destinationNode, cloneChildren, false);
		}
		public TreeListNode CopyNode(TreeListNode sourceNode, TreeListNode destinationNode, bool cloneChildren, bool modifySource) {
			TreeListNode node = CopyNodeCore(sourceNode, destinationNode, modifySource, cloneChildren);
			if(node != null) {
				TreeListNodes nodes = destinationNode == null ? Nodes : destinationNode.owner;
				if(!DoSort(nodes, true)) LayoutChanged();
			}
			return node;
		}
		/// <summary>
		/// Only nodes of this tree are copied. The clone's parent field is set to RootValue or to
		/// the destination's key value only when modifySource is true. Children are cloned only on
		/// request.
		/// </summary>
		protected virtual TreeListNode CopyNodeCore(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource, bool cloneChildren) {
			if(sourceNode == null) return null;
			if(sourceNode.TreeList != this)
				return null;
			TreeListNodes destNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			ResetNodesCounters();
			object newParent = destinationNode == null ? RootValue : destinationNode[KeyFieldName];
			TreeListNode resNode = (TreeListNode)sourceNode.Clone();
			destNodes._add(resNode);
			resNode.owner = destNodes;
			if(destinationNode != null) {
				destinationNode.HasChildren = true;
			}
			if(lockUpdate == 0)
				CheckFocusedNode(sourceNode);
			if(modifySource) {
				resNode[ParentFieldName] = newParent;
			}
			if(cloneChildren) CopyChildren(sourceNode, destinationNode, resNode);
			CorrectIndentWidth();
			return resNode;
		}
		/// <summary>
		/// Rejects a null source, a move onto itself, a move between trees, a move to the parent it
		/// already has, and a move into its own subtree, which would create a cycle.
		/// </summary>
		protected virtual bool CanMove(TreeListNode sourceNode, TreeListNode destinationNode) {
			if(sourceNode == null) return false;
			if(sourceNode == destinationNode)
				return false;
			TreeListNodes destNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			if(sourceNode.TreeList != destNodes.TreeList)
				return false;
			if(sourceNode.owner == destNodes)
				return false;
			if(destinationNode != null && destinationNode.HasAsParent(sourceNode))
				return false;
			return true;
		}
		/// <summary>
		/// Unlike CanMove, this allows the same parent, because a copy may sit beside its source;
		/// the source must also belong to this tree.
		/// </summary>
		protected virtual bool CanCloneChildren(TreeListNode sourceNode, TreeListNode destinationNode) {
			if(sourceNode == destinationNode)
				return false;
			TreeListNodes destNodes = destinationNode == null ? Nodes : destinationNode.Nodes;
			if(sourceNode.TreeList != this)
				return false;
			if(sourceNode.TreeList != destNodes.TreeList)
				return false;
			if(destinationNode != null && destinationNode.HasAsParent(sourceNode))
				return false;
			return true;
		}
		void CopyChildren(TreeListNode sourceNode, TreeListNode destinationNode, TreeListNode clonedNode) {
			if(CanCloneChildren(sourceNode, destinationNode)) {
				TreeListOperation op = new TreeListOperationCloneChildren(clonedNode.Nodes, sourceNode.Nodes);
				NodesIterator.DoLocalOperation(op, sourceNode.Nodes);
			}
			// HasChildren follows the real child count, even when cloning was refused.
			clonedNode.HasChildren = clonedNode.Nodes.Count > 0;
		}
		public void DeleteNode(TreeListNode node) {
			InternalDeleteNode(node, true);
		}
		protected internal virtual void InternalDeleteNode(TreeListNode node, bool modifySource) {
			if(node == null) return;
			ResetNodesCounters();
			// While lockListChanged is nonzero, the counters are reset, but nothing is deleted.
			if(lockListChanged != 0) return;
			DeleteNode(node.Id, modifySource ? node : null, true);
		}	
		/// <summary>
		/// deletingNodeID marks the node being deleted and is reset to -1 in finally. The selection
		/// event is raised only when the selection count changed.
		/// </summary>
		void DeleteNode(int nodeId, TreeListNode dataSourceNode, bool deleteChildren) {
			deletingNodeID = nodeId;
			int old = Selection.Count;
			ClearAutoHeights(true);
			BeginUpdate();
			try {
				DeleteNodesGroup(deletingNodeID, dataSourceNode, deleteChildren);
			} finally {
				deletingNodeID = -1;
				EndUpdate();
			}
			if(old != Selection.Count) RaiseSelectionChanged();
		}
		void RemoveNodeDataRecord(TreeListNode node) {
			BeginUpdate();
			BeginLockListChanged();
			try {
				Data.Remove(node);
			} finally {
				CancelLockListChanged();
				CancelUpdate();
			}
		}
		/// <summary>
		/// The next focused node is chosen before anything is removed, while the node is still in
		/// the tree. owner is cleared last, after CheckCachedNodeRemoved has seen the node.
		/// lockDelete stays raised for the whole removal.
		/// </summary>
		protected virtual void DeleteNodeCore(TreeListNode node, bool deleteChildren) {
			ResetRowCount();
			TreeListNode newFocusedNode = GetNewFocusedNodeOnRemove(node);
			lockDelete++;
			try {
				BeginLockListChanged();
				BeginUpdate();
				try {
					RemoveNodeChildren(node, deleteChildren);
					if(Selection.Contains(node)) Selection.InternalRemove(node);
					RemoveNodeHeight(node);
					node.owner.remove(node);
					if(node.ParentNode != null)
						node.ParentNode.HasChildren = node.owner.Count > 0;
					ViewInfo.CalcMaxIndents();
				} finally {
					CancelLockListChanged();
					ViewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
					EndUpdate();
				}
				CheckCachedNodeRemoved(node, newFocusedNode);
				node.owner = null;
			} finally {
				lockDelete--;
			}
		}
		protected internal void RemoveNodeHeight(TreeListNode node) {
			if(node == null) return;
			if(autoHeights.ContainsKey(node)) 
				autoHeights.Remove(node);
		}
		/// <summary>
		/// Deleting the subtree subtracts the node and all its descendants from allNodesCount.
		/// Moving the children to the root subtracts only the node itself.
		/// </summary>
		protected virtual void RemoveNodeChildren(TreeListNode deletedNode, bool deleteChildren) {
			TreeListOperation op = null;
			if(deleteChildren) {
				op = new TreeListOperationDeleteNodes(deletedNode, this);
				allNodesCount -= CalcNodesCountWithParent(deletedNode);
			} else {
				op = new TreeListOperationMoveChildNodesToRoot(deletedNode);
				allNodesCount--;
			}
			NodesIterator.DoLocalOperation(op, deletedNode.Nodes);
		}
		public int GetNodeIndex(TreeListNode node) {
			if(node == null) return -1;
			if(node.owner == null) return -1;
			return node.owner.IndexOf(node);
		}
		public void SetNodeIndex(TreeListNode node, int index) {
			if(node == null) return;
			if(node.owner == null) return;
			int oldIndex = node.owner.IndexOf(node);
			// The index is clamped to the current sibling range. For example, with 5 siblings, 9
			// becomes 4; after removal the count is 4, so the node is appended. A following sort
			// can still reorder it.
			index = System.Math.Min(node.owner.Count - 1, System.Math.Max(index, 0)); 
			if(oldIndex == -1 || index == oldIndex) return; 
			node.owner.remove(node);
			if(index == node.owner.Count)
				node.owner._add(node);
			else 
				node.owner._insert(index, node);
			CheckFocusedNode();
			if(!DoSort(node.owner, true))
				LayoutChanged();
		}
		public virtual void SetDefaultRowHeight() {
			RowHeight = -1;
		}
		/// <summary>
		/// A node is visible only if it passes the filter and every ancestor is expanded.
		/// </summary>
		public static bool IsNodeVisible(TreeListNode node) {
			if(node == null) return false;
			if(!TreeListFilteringHelper.CheckTreeListNodeVisiblity(node)) return false;
			TreeListNode parent = node.ParentNode;
			while(parent != null) {
				if(!parent.Expanded) return false;
				parent = parent.ParentNode;
			}
			return true;
		}
		public TreeListNode FindNodeByID(int nodeID) {
			TreeListOperationFindNodeByID op = new TreeListOperationFindNodeByID(nodeID);
			nodesIterator.DoOperation(op);
			return op.Node;
		}
		public TreeListNode FindNodeByKeyID(object keyID) {
			return FindNodeByServiceTreeFieldValue(KeyFieldName, keyID);
		}
		protected internal TreeListNode FindNodeByParentID(object parentID) {
			return FindNodeByServiceTreeFieldValue(ParentFieldName, parentID);
		}
		TreeListNode FindNodeByServiceTreeFieldValue(string fieldName, object cellValue) {
			// Null values, as TreeListData.IsNull defines them, never match a node.
			if(TreeListData.IsNull(cellValue)) return null;
			return FindNodeByFieldValue(fieldName, cellValue);
		}
		public virtual TreeListNode FindNodeByFieldValue(string fieldName, object cellValue) {
			if(!Data.IsValidColumnName(fieldName)) return null;
			TreeListOperationFindNodeByFieldVal op = new TreeListOperationFindNodeByFieldVal(cellValue, fieldName);
			nodesIterator.DoOperation(op);
			return op.Node;
		}
		public void ClearNodes() {
			Nodes.Clear();
		}
		/// <summary>
		/// The clone info is notified in every mode; the rest runs only in unbound mode. A root
		/// clear removes entries directly, clears Data, and raises one FocusedNodeChanged when it
		/// unlocks. A nested clear deletes each node through DeleteNode, unless a data-source
		/// update is running. Walking backward keeps unvisited indexes from shifting.
		/// </summary>
		protected internal virtual void OnClearNodes(TreeListNodes nodes) {
			CloneInfoList.OnClearNodes(nodes);
			if(!IsUnboundMode) return;
			TreeListNode oldNode = FocusedNode;
			bool isRoot = nodes == Nodes;
			if(isRoot) LockFocusedNodeChanged();
			BeginUpdate();
			BeginLockRefresh();
			try {
				for(int i = nodes.Count - 1; i > -1; i--) {
					if(lockUpdateDataSource != 0 || isRoot) 
						nodes.removeAt(i);
					else
						DeleteNode(nodes[i]);
				}
			}
			finally {
				CancelLockRefresh();
				CancelUpdate();
				if(isRoot) {
					Data.Clear();
					UnlockFocusedNodeChanged(oldNode);
				}
			}
		}
		protected bool IsFocusedNodeChangedLocked {
			get {
				return !(focusedNodeChangedCounter == 0);
			}
		}
		void LockFocusedNodeChanged() {
			focusedNodeChangedCounter++;
		}
		/// <summary>
		/// Raises the event every time, even when an outer lock is still held.
		/// </summary>
		void UnlockFocusedNodeChanged(TreeListNode oldNode) {
			focusedNodeChangedCounter--;
			RaiseFocusedNodeChanged(oldNode, FocusedNode);
		}
		/// <summary>
		/// A root clear empties the selection; a nested clear removes only that collection's nodes
		/// from it. Focus is cleared, with events, when the focused node lies under the cleared
		/// collection's parent.
		/// </summary>
		protected internal virtual void OnClearNodesComplete(TreeListNodes nodes) {
			if(nodes == Nodes) Selection.Clear();
			else {
				TreeListOperation op = new TreeListOperationDeleteNodeFromSelection(Selection);
				BeginUpdate();
				try {
					NodesIterator.DoLocalOperation(op, nodes);
				}
				finally {
					CancelUpdate();
				}
			}
			ResetRowCount();
			ClearAutoHeights();
			NullTopVisibleNode();
			if(FocusedNode != null && FocusedNode.HasAsParent(nodes.ParentNode)) {
				TreeListNode nodeOld = FocusedNode;
				SetFocusedRowIndexCore(-1);
				SetFocusedNodeCore(null);
				int oldCellIndex = focusedCellIndex;
				focusedCellIndex = -1;
				RaiseFocusedNodeChanged(nodeOld, null);
				RaiseFocusedColumnChanged(-1, oldCellIndex);
			}
			viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			LayoutChanged();
		}
	}
}
