/*
 * Handles cell and row focus, horizontal scrolling of the focused column into view, partial
 * repainting, sort-column bookkeeping, row and focus adjustment after expand or collapse,
 * reactions to option changes, and per-node height calculation for a tree list control. Focus and
 * scroll changes close the active editor, update the fields focusedCellIndex, focusedRowIndex,
 * focusedNode and leftCoord, then either rebuild row info or repaint only the affected rectangle
 * before raising the matching event. On expand or collapse, OnBeforeChangeExpanded lets handlers
 * cancel the change. OnAfterChangeExpanded then calls OnChangeNodeState to shift the focused row
 * by the change in row count. A rowCount of -1 marks the row count for recomputation on the next
 * RowCount read. The Internal* methods are thin entry points that forward to the Raise* event
 * methods.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Frames;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraTreeList.Filtering;
using System.Drawing.Design;
using DevExpress.XtraTreeList.Handler;
using System.Runtime.CompilerServices;
using DevExpress.Utils.About;
using DevExpress.XtraTreeList.Accessibility;
using DevExpress.Utils.Controls;
namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient {
		/// <summary>
		/// Does nothing while updates are locked; otherwise clears the column infos so
		/// CalcColumnsInfo rebuilds them, and repaints only the header panel.
		/// </summary>
		protected internal void RefreshColumnsInfo() {
			if(IsLockUpdate) return;
			viewInfo.ColumnsInfo.Columns.Clear();
			viewInfo.CalcColumnsInfo();
			Invalidate(ViewInfo.ViewRects.ColumnPanel); 
		}
		/// <summary>
		/// The editor is closed before the index changes, so editing on the old cell ends first.
		/// The requested index is snapped to the nearest focusable column, and work happens only
		/// when that snapped index differs from the previous one.
		/// </summary>
		void InternalSetFocusedCellIndex(int newFocusedCellIndex) {
			CloseEditor();
			int prevIndex = focusedCellIndex;
			newFocusedCellIndex = GetNearestCanFocusedColumnIndex(newFocusedCellIndex);
			this.focusedCellIndex = newFocusedCellIndex;
			if(prevIndex != newFocusedCellIndex) {
				// ColumnsInfo can return null for the visible column; then no scrolling or repaint
				// happens, but FocusedColumnChanged is still raised.
				ColumnInfo ci = ViewInfo.ColumnsInfo[VisibleColumns[newFocusedCellIndex]];
				if(ci != null) {
					// If scrolling moved LeftCoord, all row info is rebuilt; otherwise only the
					// focus marker moves and the focused row's data area is repainted.
					bool changed = MakeColumnVisible(ci);
					if(changed) RefreshRowsInfo();
					else {
						ViewInfo.ChangeFocusedCell(FocusedRow, newFocusedCellIndex, prevIndex);
						InvalidateFocusedRowCells();
					}
				}
				RaiseFocusedColumnChanged(newFocusedCellIndex, prevIndex);
			}
		}
		/// <summary>
		/// Returns true only when it assigned LeftCoord. For a left overflow, for example with
		/// client left 0, indicator width 20 and column left 5, LeftCoord drops by 15 so the column
		/// starts just right of the indicator.
		/// </summary>
		bool MakeColumnVisible(ColumnInfo ci) {
			if(ci.Bounds.Left < ViewInfo.ViewRects.Client.Left + ViewInfo.ViewRects.IndicatorWidth) {
				LeftCoord = LeftCoord - ((ViewInfo.ViewRects.Client.Left + ViewInfo.ViewRects.IndicatorWidth) - ci.Bounds.Left);
				return true;
			}
			// The column width is capped at the client width minus the indicator, so a column
			// wider than the view ends up aligned to its left edge. Example: client 0..300,
			// indicator 20, column left 250, width 100 gives a shift of 250+100-300=50; with width
			// 400 the shift is 250+280-300=230, putting the column at 20.
			if(ci.Bounds.Left + ci.Column.VisibleWidth > ViewInfo.ViewRects.Client.Right) {
				LeftCoord = LeftCoord + (ci.Bounds.Left + Math.Min(ViewInfo.ViewRects.Client.Width - ViewInfo.ViewRects.IndicatorWidth, ci.Column.VisibleWidth) - ViewInfo.ViewRects.Client.Right);
				return true;
			}
			return false;
		}
		/// <summary>
		/// The cached focused node is cleared before the FocusedRowIndex setter runs with the
		/// shifted index.
		/// </summary>
		internal void MoveFocusedRow(int delta) {
			this.focusedNode = null;
			FocusedRowIndex += delta;
		}
		/// <summary>
		/// Resets scrolling, focus and counts. Writing -1 to rowCount and allNodesCount marks them
		/// as not yet computed, and -1 focus indexes mean nothing is focused.
		/// </summary>
		void ClearInternalSettings() {
			this.leftCoord = 0;
			this.topVisibleNodeIndex = 0;
			this.focusedRowIndex = -1;
			this.focusedCellIndex = -1;
			this.rowCount = -1;
			this.allNodesCount = -1;
			this.rowAsFooterCount = 0;
			Selection.Clear();
			ViewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			this.isFocusedNodeDataModified = false;
			this.focusedNode = null;
			this.autoHeights.Clear();
			ContainerHelper.DeactivateEditor(false);
		}
		public void ClearSorting() {
			RecalcSortColumns(null, true);
		}
		/// <summary>
		/// Rebuilds the sort list in the order of the Columns collection, taking every column whose
		/// SortOrder is not None.
		/// </summary>
		internal void RefreshSortColumns() {
			SortedColumns.Clear();
			foreach(TreeListColumn column in Columns) {
				if(column.SortOrder != SortOrder.None) SortedColumns.Add(column);
			}
		}
		/// <summary>
		/// A newly sorted column is appended, so it gets the lowest priority, and a column whose
		/// sort was cleared is removed. Any column left off the list has its sortOrder field reset
		/// directly before the root Nodes are re-sorted. ClearSorting passes null with clearing on,
		/// so every column is reset.
		/// </summary>
		internal void RecalcSortColumns(TreeListColumn column, bool clearSortedColumns) {
			if(clearSortedColumns) SortedColumns.Clear();
			if(column != null) {
				int index = SortedColumns.IndexOf(column);
				if(index < 0) {
					if(column.SortOrder != SortOrder.None) SortedColumns.Add(column);
				}
				else {
					if(column.SortOrder == SortOrder.None) SortedColumns.RemoveAt(index);
				}
			}
			foreach(TreeListColumn col in Columns) if(SortedColumns.IndexOf(col) < 0) col.sortOrder = SortOrder.None;
			DoSort(Nodes);
		}
		public TreeListHitInfo GetHitInfo(Point pt) {
			TreeListHitTest hitTest = handler.GetHitTest(pt);
			return new TreeListHitInfo(hitTest);
		}
		/// <summary>
		/// Repaints a strip at the left of the rows area, just right of the indicator, as wide as
		/// the drag image and as tall as the rows area.
		/// </summary>
		internal void InvalidateDragArrow() {
			Invalidate(new Rectangle(ViewInfo.ViewRects.Rows.Left + ViewInfo.ViewRects.IndicatorWidth, ViewInfo.ViewRects.Rows.Top,
				Painter.NodeDragImages.ImageSize.Width, ViewInfo.ViewRects.Rows.Height));
		}
		protected void InvalidateFocusedRowCells() {
			if(FocusedRow != null) Invalidate(FocusedRow.DataRect);
		}
		public virtual void InvalidateColumnPanel() {
			if(IsSetOption(ViewOptionsFlags.ShowColumns))
				Invalidate(ViewInfo.ViewRects.ColumnPanel);
		}
		public virtual void InvalidateColumnHeader(TreeListColumn column) {
			ColumnInfo ci = ViewInfo.ColumnsInfo[column];
			if(ci != null) Invalidate(ci.Bounds);
		}
		public virtual void InvalidateNodes() {
			Invalidate(ViewInfo.ViewRects.Rows);
		}
		public virtual void InvalidateNode(TreeListNode node) {
			RowInfo ri = ViewInfo.RowsInfo[node];
			if(ri != null) Invalidate(ri.Bounds);
		}
		/// <summary>
		/// When the cell is the one being edited, the editor control repaints itself instead. Cells
		/// of nodes or columns without view info are ignored.
		/// </summary>
		public virtual void InvalidateCell(TreeListNode node, TreeListColumn column) {
			if(node == FocusedNode && column == FocusedColumn && ActiveEditor != null) {
				((Control)ActiveEditor).Refresh();
				return;
			}
			RowInfo ri = ViewInfo.RowsInfo[node];
			if(ri == null) return;
			CellInfo ci = ri[column];
			if(ci != null) Invalidate(ci.Bounds);
		}
		public virtual void InvalidateSummaryFooterPanel() {
			if(IsSetOption(ViewOptionsFlags.ShowSummaryFooter))
				Invalidate(ViewInfo.ViewRects.Footer);
		}
		#region Unbound Helpers
		/// <summary>
		/// Must be paired with EndUnboundLoad, which undoes the steps in reverse order; the
		/// lockUnbound counter lets calls nest.
		/// </summary>
		public virtual void BeginUnboundLoad() {
			BeginSort();
			LockReloadNodes(); 
			lockUnbound ++;
		}
		public virtual void EndUnboundLoad() {
			lockUnbound--;
			CorrectIndentWidth(); 
			UnlockReloadNodes();
			EndSort();
		}
		#endregion
		#region Events
		/// <summary>
		/// Scroll bar positions map directly onto LeftCoord and TopVisibleNodeIndex.
		/// </summary>
		void OnHScroll(object sender, EventArgs e) {
			LeftCoord = scrollInfo.HScrollPos;
		}
		void OnVScroll(object sender, EventArgs e) {
			TopVisibleNodeIndex = scrollInfo.VScrollPos;
		}
		/// <summary>
		/// The editor is closed even while updates are locked. Footer rectangles are marked for
		/// recalculation because the horizontal offset moves them.
		/// </summary>
		protected void DoLeftCoordChanged() {
			CloseEditor();
			if(IsLockUpdate) return;
			ViewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			Refresh();
			RaiseLeftCoordChanged();
		}
		/// <summary>
		/// Handlers of BeforeExpand or BeforeCollapse can set allow to false to cancel the change.
		/// </summary>
		protected internal virtual bool OnBeforeChangeExpanded(TreeListNode node, bool newVal) {
			bool allow = true;
			if(newVal) RaiseBeforeExpand(node, ref allow);
			else RaiseBeforeCollapse(node, ref allow);
			return allow;
		}
		/// <summary>
		/// prevIndex is the node's visible row index before the change. After an expand,
		/// HasChildren is refreshed from the actual child count.
		/// </summary>
		protected internal virtual void OnAfterChangeExpanded(TreeListNode node, int prevIndex) {
			TreeListNode oldNode = this.FocusedNode;
			bool needFocus = OnChangeNodeState(prevIndex, node.Expanded);
			if(node.Expanded) {
				RaiseAfterExpand(node);
				node.HasChildren = node.Nodes.Count > 0;
			}
			else {
				RaiseAfterCollapse(node);
				// The focused node was hidden by this collapse, so focus moves to the collapsed
				// node when allowed, swapping it for the old node in the selection.
				if(oldNode != null && oldNode.HasAsParent(node)) {
					if(CanFocusNode(oldNode, node)) {
						Position = node.Id;
						this.FocusedNode = node;
						if(oldNode != FocusedNode) {
							Selection.InternalRemove(oldNode);
							Selection.Add(FocusedNode);
						}
					}
					else {
						// Focus cannot move to the collapsed node, so focus and selection are
						// cleared and FocusedNodeChanged is raised with a null new node.
						this.focusedNode = null;
						this.focusedRowIndex = -1;
						Selection.InternalClear();
						RefreshRowsInfo();
						needFocus = true;
					}
					if(needFocus) RaiseFocusedNodeChanged(oldNode, this.focusedNode);
				}
			}
		}
		/// <summary>
		/// An absoluteIndex of -1 returns early without a layout pass. On expand, a focused row
		/// below the node moves down by the rows added; for example, focused row 10, node at row 3,
		/// and rows going from 20 to 25 make it 15.
		/// </summary>
		bool OnChangeNodeState(int absoluteIndex, bool expand) {
			int oldRowCount = RowCount;
			this.rowCount = -1;
			if(absoluteIndex == -1) return false;
			bool needFocus = false;
			if(expand) {
				if(FocusedRowIndex > absoluteIndex) this.focusedRowIndex += RowCount - oldRowCount;
			}
			else {
				if(FocusedRowIndex > absoluteIndex) {
					// Math.Max clamps focus to the node itself when the focused row lay inside the
					// collapsed subtree. Example: node at 3, rows going from 20 to 15; focused row
					// 5 gives max(3,0)=3, while focused row 10 becomes 5.
					this.focusedRowIndex = Math.Max(absoluteIndex, FocusedRowIndex - (oldRowCount - RowCount));
					this.focusedNode = GetNodeByVisibleIndex(this.focusedRowIndex);
					needFocus = true;
					if(!IsSetOption(BehaviorOptionsFlags.MultiSelect))
						Selection.InternalSet(this.focusedNode);
				}
			}
			LayoutChanged();
			return needFocus;
		}
		/// <summary>
		/// Footer rectangles are recalculated only when the footer, AutoWidth or indicator options
		/// change; columns are refitted on every call.
		/// </summary>
		protected virtual void ViewOptionsChanged(ViewOptionsFlags changedOptions) {
			if((changedOptions & ViewOptionsFlags.ShowIndicator) != 0) ViewInfo.CalcIndicatorWidth();
			FitColumns();
			this.ViewInfo.RC.NeedsRestore = true;
			this.ViewInfo.SummaryFooterInfo.NeedsRecalcRects = ((changedOptions & ViewOptionsFlags.ShowSummaryFooter) != 0 ||
				(changedOptions & ViewOptionsFlags.AutoWidth) != 0 ||
				(changedOptions & ViewOptionsFlags.ShowIndicator) != 0 );
			LayoutChanged();
		}
		/// <summary>
		/// Toggling MultiSelect reduces the selection to the focused node. mouseIn is resynced from
		/// the cursor position only once the window handle exists.
		/// </summary>
		protected virtual void BehaviorOptionsChanged(BehaviorOptionsFlags changedOptions) {
			if((changedOptions & BehaviorOptionsFlags.DragNodes) != 0)
				AllowDrop = IsSetOption(BehaviorOptionsFlags.DragNodes);
			if((changedOptions & BehaviorOptionsFlags.MultiSelect) != 0)
				Selection.Set(FocusedNode);
			if((changedOptions & BehaviorOptionsFlags.AutoNodeHeight) != 0)
				LayoutChanged();
			if((changedOptions & BehaviorOptionsFlags.SmartMouseHover) != 0 && IsHandleCreated)
				mouseIn = RectangleToScreen(Bounds).Contains(Cursor.Position);
		}
		protected virtual void PrintOptionsChanged(PrintOptionsFlags changedOptions) {
			if((changedOptions & PrintOptionsFlags.UsePrintStyles) != 0)
				printer.PrintLayoutChanged();
			if((changedOptions & PrintOptionsFlags.AutoRowHeight) != 0)
				printer.PrintLayoutChanged();
		}
		#endregion
		#region NodeChanged
		/// <summary>
		/// A null node means the whole collection changed, so every node in it is processed.
		/// </summary>
		internal void NodeCollectionChanged(TreeListNodes nodes, TreeListNode node, NodeChangeTypeEnum changeType) {
			LayoutChanged();
			if(node == null) {
				foreach(TreeListNode n in nodes) InternalNodeChanged(n, changeType);
			}
			else InternalNodeChanged(node, changeType);
		}
		internal void ColumnOptionsChanged(TreeListColumn column, ColumnOptions options) {
			if((options & ColumnOptions.CanFocused) != 0) {
				FocusedCellIndex ++;
			}
			if((options & ColumnOptions.ShowInCustomizationForm) != 0)
				RefreshCustomizationForm();
			if(column != null) RaiseColumnChanged(column);
		}
		/// <summary>
		/// Ignored while updates are locked; otherwise columns are refitted to the new width.
		/// </summary>
		protected internal virtual void OnColumnSizeChanged(TreeListColumn column) {
			if(IsLockUpdate) return;
			FitColumns();
		}
		#endregion
		internal void InternalSelectImageClick(TreeListHitTest ht) {
			if(ht.RowInfo != null) {
				NodeClickEventArgs e = new NodeClickEventArgs(ht.RowInfo.Node, ht.MousePoint);
				RaiseSelectImageClick(e);
			}
		}
		internal void InternalStateImageClick(TreeListHitTest ht) {
			if(ht.RowInfo != null) {
				NodeClickEventArgs e = new NodeClickEventArgs(ht.RowInfo.Node, ht.MousePoint);
				RaiseStateImageClick(e);
			}
		}
		internal HorzAlignment InternalGetNodeCellDefaultAlignment(CellInfo cell) {
			GetNodeCellDefaultAlignmentEventArgs e = new GetNodeCellDefaultAlignmentEventArgs(cell.ColumnInfo.Column, cell.RowInfo.Node, cell.ColumnInfo.Column.DefaultCellTextAlignment);
			RaiseGetNodeCellDefaultAlignment(e);
			return e.DefaultAlignment;
		}
		/// <summary>
		/// Without AutoNodeHeight, CalcNodeHeight handlers may change nodeHeight and cells stays
		/// empty. With AutoNodeHeight, a cached height is returned early, also leaving cells empty.
		/// Otherwise each column's editor view info is measured at the column width minus 2, and
		/// the largest height wins but never goes below the incoming value; for example, incoming
		/// 18 and a memo editor needing 40 give 40.
		/// </summary>
		internal int InternalCalcNodeHeight(TreeListNode node, int nodeHeight, ArrayList ColumnWidthes, bool useCache, out ArrayList cells, bool even) {
			cells = new ArrayList();
			if(!IsSetOption(BehaviorOptionsFlags.AutoNodeHeight)) {
				RaiseCalcNodeHeight(node, ref nodeHeight);
			}
			else {
				object h;
				if(useCache) {
					h = autoHeights[node];
					if(h != null) return (int)h;
				}
				// The odd/even row style applies to columns that have no style of their own.
				ViewStyle vs = ViewInfo.RC.GetOddEvenRowStyle(even);
				// The temporary cache wraps the view info's Graphics and is disposed after the
				// loop.
				GraphicsCache temp = new GraphicsCache(this.ViewInfo.Graphics);
				foreach(ColumnWidthInfo columnInfo in ColumnWidthes) {
					RepositoryItem ri = InternalGetCustomNodeCellEdit(columnInfo.Column, node);
					BaseEditViewInfo editInfo = ri.CreateViewInfo();
					ViewStyle cellStyle = columnInfo.Column.Style != null ? columnInfo.Column.Style : vs;
					editInfo.Style = InternalGetCustomNodeCellStyle(columnInfo.Column, node, cellStyle);
					editInfo.EditValue = node[columnInfo.Column];
					IHeightAdaptable ad = editInfo as IHeightAdaptable;
					if(ad != null)
						nodeHeight = Math.Max(ad.CalcHeight(temp, columnInfo.Width - 2), nodeHeight);
					cells.Add(new AutoHeightInfo(columnInfo.Column, editInfo, ri));
				}
				temp.Dispose();
				if(useCache) {
					autoHeights[node] = nodeHeight;
				}
			}
			return nodeHeight;
		}
		internal void InternalDragCancelNode() {
			RaiseDragCancelNode();
		}
		internal void InternalCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e) {
			RaiseCustomDrawNodeIndicator(e);
		}
		internal void InternalCustomDrawColumnHeader(CustomDrawColumnHeaderEventArgs e) {
			RaiseCustomDrawColumnHeader(e);
		}
		internal void InternalCustomDrawNodePreview(CustomDrawNodePreviewEventArgs e) {
			RaiseCustomDrawNodePreview(e);
		}
		internal void InternalCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) {
			RaiseCustomDrawNodeCell(e);
		}
		internal void InternalCustomDrawFooter(CustomDrawEventArgs e) {
			RaiseCustomDrawFooter(e);
		}
		internal void InternalCustomDrawRowFooter(CustomDrawRowFooterEventArgs e) {
			RaiseCustomDrawRowFooter(e);
		}
		internal void InternalCustomDrawRowFooterCell(CustomDrawRowFooterCellEventArgs e) {
			RaiseCustomDrawRowFooterCell(e);
		}
		internal void InternalCustomDrawEmptyArea(CustomDrawEmptyAreaEventArgs e) {
			RaiseCustomDrawEmptyArea(e);
		}
		internal void InternalCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e) {
			RaiseCustomDrawNodeImages(e);
		}
		internal void InternalCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e) {
			RaiseCustomDrawNodeButton(e);
		}
		/// <summary>
		/// The whole control is repainted before DefaultPaintHelperChanged is raised.
		/// </summary>
		internal void InternalDefaultPaintHelperChanged() {
			Invalidate();
			RaiseDefaultPaintHelperChanged();
		}
		/// <summary>
		/// The theme painter is told about the color change before the layout pass.
		/// </summary>
		protected override void OnSystemColorsChanged(EventArgs e) {
			base.OnSystemColorsChanged(e);
			DevExpress.Utils.WXPaint.Painter.ThemeChanged();
			LayoutChanged();
		}
		protected override void OnEnabledChanged(EventArgs e) {
			base.OnEnabledChanged(e);
			LayoutChanged();
		}
		#region Raise Events
		/// <summary>
		/// Each Raise* method looks up its delegate in Events by key and does nothing when no
		/// handler is subscribed.
		/// </summary>
		protected internal virtual void RaiseValidatingEditor(BaseContainerValidateEditorEventArgs e) {
			BaseContainerValidateEditorEventHandler handler = (BaseContainerValidateEditorEventHandler)Events[validatingEditor];
			if(handler != null) handler(this, e);
		}
		protected internal virtual void RaiseInvalidValueException(InvalidValueExceptionEventArgs e) {
			InvalidValueExceptionEventHandler handler = (InvalidValueExceptionEventHandler)Events[invalidValueException];
			if(handler != null) handler(this, e);
		}
		/// <summary>
		/// style is overwritten only when a handler exists, so the caller's value stays otherwise.
		/// </summary>
		protected virtual void RaiseGetCustomNodeCellStyle(GetCustomNodeCellStyleEventArgs e, ref ViewStyle style) {
			GetCustomNodeCellStyleEventHandler handler = (GetCustomNodeCellStyleEventHandler)Events[getCustomNodeCellStyle];
			if(handler != null) {
				handler(this, e);
				style = e.Style;
			}
		}
		#endregion
	}
}
