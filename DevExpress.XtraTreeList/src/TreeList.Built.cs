/*
 * Handles column add and remove bookkeeping, node change notices, per-node image and value hooks
 * that event handlers can override, the check before focus moves to a node, painting and load-time
 * setup for the tree list control. Column collection changes go through Columns_Changed to
 * OnColumnAdded or OnColumnRemoved and then to OnColumnChanged. OnColumnChanged clears cached
 * widths, auto heights and summaries before relayout. Each Raise method looks up its handler in
 * Events by key and calls it only when one is attached, and several take a ref value that a
 * handler may replace. OnLoaded runs its setup inside a BeginUpdate/CancelUpdate batch, then
 * sorts, takes focus from the currency position and resets the focused cell.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList {
	/// <summary>
	/// The members of the oldest TreeList (TreeList.cs, TreeList.PropertiesStylesEditing.cs, TreeList.FocusAndEvents.cs,
	/// DevExpress.XtraTreeList.cs here, whose files are not built) that the built TreeList takes as they were written.
	/// </summary>
	public partial class TreeList {
		/// <summary>
		/// True when any bit of the given mask is set, so for a combined mask one matching flag is
		/// enough.
		/// </summary>
		public bool IsSetOption(ViewOptionsFlags option) { return (ViewOptions & option) != 0; }
		public bool IsSetOption(BehaviorOptionsFlags option) { return (BehaviorOptions & option) != 0; }
		/// <summary>
		/// Measures the sample text in each row style's font and keeps the widest. Null styles are
		/// skipped, and null is returned when no row style exists.
		/// </summary>
		internal ViewStyle GetWidestRowStyle() {
			ViewStyle widestRowStyle = null;
			int maxWidth = 0;
			for(int i = 0; i < TreeListStylesInfo.RowStyleIds.Length; i ++) {
				ViewStyle style = this.ViewStylesInfo.GetStyle(TreeListStylesInfo.RowStyleIds[i]);
				if(style == null) continue;
				int width = Convert.ToInt32(this.ViewInfo.Graphics.MeasureString("Wg", style.Font, 100).Width);
				// The null check makes the first existing style win even at width 0, and the
				// strict comparison keeps the earlier style on ties. Example: widths 14, 18, 18
				// pick the second style.
				if(width > maxWidth || widestRowStyle == null) {
					widestRowStyle = style;
					maxWidth = width;
				}
			}
			return widestRowStyle;
		}
		protected internal virtual void InternalColumnChanged(TreeListColumn column) {
			OnColumnChanged(column);
			// The internal relayout in OnColumnChanged runs before the public event, so handlers
			// see the updated layout.
			RaiseColumnChanged(column);
		}
		protected virtual void Columns_Changed(object sender, CollectionChangeEventArgs e) {
			// Cached cell widths are cleared for every action, not only for Add and Remove.
			this.ViewInfo.ColumnsInfo.CellWidthes.Clear();
			TreeListColumn column = e.Element as TreeListColumn;
			switch(e.Action) {
				case CollectionChangeAction.Add:
					OnColumnAdded(column);
					break;
				case CollectionChangeAction.Remove:
					OnColumnRemoved(column);
					break;
			}
			// Runs for every action. The column passed is null when the element is not a
			// TreeListColumn.
			OnColumnChanged(e.Element as TreeListColumn);
		}
		protected virtual void OnColumnAdded(TreeListColumn column) {
			// Only a column that is not yet sited is put into the control's container.
			if(this.Container != null && column.Container == null) {
				try {
					// An unnamed column with a field name gets a derived name, for example
					// FieldName Price gives colPrice. If adding with a name throws, the column is
					// added without one.
					if(column.FieldName != string.Empty && column.Name == string.Empty)
						Container.Add(column, "col" + column.FieldName);
					else
						Container.Add(column);
				}
				catch {
					Container.Add(column);
				}
			}
		}
		protected virtual void OnColumnRemoved(TreeListColumn column) {
			// The focused cell index points into VisibleColumns, so it is shifted. Example: with
			// focus at 3, removing index 1 gives 2, removing index 3 gives -1, and removing index
			// 5 leaves 3.
			int index = VisibleColumns.IndexOf(column);
			int focusedCellIndex = FocusedCellIndex;
			if(index != -1) {
				VisibleColumns.RemoveAt(index);
				if(focusedCellIndex == index) focusedCellIndex = -1;
				else if(index < focusedCellIndex) focusedCellIndex --;
			}
			if(this.Container != null) Container.Remove(column);
			RefreshVisibleColumnsIndexes();
			// While the control is being disposed, the customization form and column fitting are
			// skipped.
			if(!TreeListDisposing) {
				RefreshCustomizationForm(); 
				FitColumns();
			}
			if(focusedCellIndex == -1) {
				int prev = FocusedCellIndex;
				// The field is written directly, bypassing the FocusedCellIndex setter with its
				// clamping and row wrapping, and FocusedColumnChanged reports the old index.
				this.focusedCellIndex = -1;
				RaiseFocusedColumnChanged(-1, prev);
			}
			else this.focusedCellIndex = focusedCellIndex;
		}
		protected virtual void OnColumnChanged(TreeListColumn column) {
			if(TreeListDisposing) return;
			// Footer summaries are marked for a full recalculation and cached auto heights are
			// dropped. In unbound mode the columns are populated again before layout.
			ViewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			this.autoHeights.Clear();
			if(IsUnboundMode) Data.PopulateColumns();
			LayoutChanged();
			RefreshCustomizationForm();
		}
		protected internal virtual void InternalNodeChanged(TreeListNode node, NodeChangeTypeEnum changeType) {
			// Only a HasChildren change relayouts the control, and the three image kinds refresh
			// just the node image. Every change type raises NodeChanged.
			if(changeType == NodeChangeTypeEnum.HasChildren)
				LayoutChanged();
			switch(changeType) {
				case NodeChangeTypeEnum.ImageIndex:
				case NodeChangeTypeEnum.StateImageIndex:
				case NodeChangeTypeEnum.SelectImageIndex:
					NodeImageChanged(node); break;
			}
			RaiseNodeChanged(new NodeChangedEventArgs(node, changeType));
		}
		internal int InternalGetStateImage(TreeListNode node) {
			int imageIndex = node.StateImageIndex;
			// The handler starts from the node's StateImageIndex and may replace it through ref.
			RaiseGetStateImage(node, ref imageIndex);
			return imageIndex;
		}
		internal int InternalGetSelectImage(TreeListNode node, bool focused) {
			// An image index from the data source takes precedence, and -1 means none. Only then
			// does the node's own index apply: SelectImageIndex when focused, ImageIndex
			// otherwise. The handler has the last word.
			int imageIndex = GetImageIndexFromDataSource(node);
			if (imageIndex == -1)
			{
				imageIndex = focused ? node.SelectImageIndex : node.ImageIndex;
			}
			RaiseGetSelectImage(node, focused, ref imageIndex);
			return imageIndex;
		}
		internal object InternalGetNodeValue(TreeListNode node, TreeListColumn column) {
			object val = node[column];
			GetNodeDisplayValueEventArgs e = new GetNodeDisplayValueEventArgs(column, node, val);
			// The raw value is both in the args and in val. The result is whatever the handler
			// leaves in val.
			RaiseGetNodeDisplayValue(e, ref val);
			return val;
		}
		internal int InternalCalcNodeDragImageIndex(CalcNodeDragImageIndexEventArgs e) {
			RaiseCalcNodeDragImageIndex(e);
			return e.ImageIndex;
		}
		protected virtual bool CanFocusNode(TreeListNode oldNode, TreeListNode node) {
			// Validation runs first. On failure the node counts as modified, and the call either
			// throws HideException or returns false. BeforeFocusNode is raised only after
			// validation passes.
			this.isFocusedNodeDataModified = !CheckValidateFocusNode();
			if(isFocusedNodeDataModified) {
				if(ContainerHelper.AllowHideException) throw new HideException();
				return false; 
			}
			bool allow = true;
			RaiseBeforeFocusNode(oldNode, node, ref allow);
			return allow;
		}
		/// <summary>
		/// Lets callers skip building comparison args when no handler is attached.
		/// </summary>
		internal bool ExistsCompareNodeValuesHandler { get { return Events[compareNodeValues] != null; } }
		internal int InternalGetCompareResult(CompareNodeValuesEventArgs e) {
			RaiseCompareNodeValues(e);
			return e.Result;
		}
		protected override void OnPaint(PaintEventArgs e) {
			// Layout is brought up to date first, so the painter draws current view info.
			UpdateLayout();
			Painter.DoDraw(ViewInfo, new DXPaintEventArgs(e));
		}
		protected override void OnLoaded() {
			base.OnLoaded();
			Data.PopulateColumns();
			// Graphics are assigned before the update block, so text measurements made during
			// setup have a surface.
			viewInfo.Graphics = CreateGraphics();
			BeginUpdate();
			try {
				if(CanForceLoadNodes) UpdateDataSource(true);
				CorrectIndentWidth();
				CheckDefaultStylesLoaded();
				Printer.CheckPrintStylesLoaded();
				viewInfo.RC.NeedsRestore = true;
				ViewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
				NormalizeVisibleColumnIndices();
				RefreshSortColumns();
				FitColumns();
			}
			finally {
				// The batch is closed in finally even on exceptions, and the relayout follows
				// below.
				CancelUpdate();
			}
			// DoSort returns false when it does not sort, and then an explicit LayoutChanged takes
			// its place.
			if(!DoSort(Nodes)) LayoutChanged();
			this.FocusedNode = FindNodeByID(Position);
			if(this.Position == -1) MakeNodeVisible(FocusedNode);
			this.FocusedCellIndex = 0;
		}
		protected override void OnBindingContextChanged(EventArgs e) {
			base.OnBindingContextChanged(e);
			// The counter guards against reentry while the data source is being updated.
			if(!IsInitialized || lockUpdateDataSource != 0) return;
			lockUpdateDataSource ++;
			try {
				  CurrencyManager cmgr = GetCurrencyManager();
				  // Returning inside try still runs finally. When the manager and its list are
				  // unchanged, no update happens. Example: both managers null returns early.
				  if(cmgr == CurrencyManager && (cmgr == null || cmgr.List == CurrencyManager.List)) return;
			}
			finally {
				lockUpdateDataSource --;
			}
			// Runs after the lock is released.
			UpdateDataSource(true);
		}
		protected virtual void OnLookAndFeel_StyleChanged(object sender, EventArgs e) {
			this.ViewInfo.RC.NeedsRestore = true;
			this.ViewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			// Element painters are refreshed before layout so the new style is measured.
			Painter.UpdateElementPainters();
			LayoutChanged();
		}
		protected internal virtual void RaiseCellValueChanging(CellValueChangedEventArgs e) {
			CellValueChangedEventHandler handler = (CellValueChangedEventHandler)Events[cellValueChanging];
			if (handler != null) handler(this, e);			
		}
		protected internal virtual void RaiseCellValueChanged(CellValueChangedEventArgs e) {
			CellValueChangedEventHandler handler = (CellValueChangedEventHandler)Events[cellValueChanged];
			if (handler != null) handler(this, e);
		}
		protected virtual void RaiseColumnChanged(TreeListColumn column) {
			ColumnChangedEventHandler handler = (ColumnChangedEventHandler)Events[columnChanged];
			if(handler != null) handler(this, new ColumnChangedEventArgs(column));
		}
		protected internal virtual void RaiseColumnButtonClick() {
			EventHandler handler = (EventHandler)Events[columnButtonClick];
			if(handler != null) handler(this, EventArgs.Empty);
		}
		protected internal virtual void RaiseCreateCustomNode(CreateCustomNodeEventArgs e) {
			CreateCustomNodeEventHandler handler = (CreateCustomNodeEventHandler)Events[createCustomNode];
			if(handler != null) handler(this, e);
		}
		protected virtual void RaiseShowingEditor(ref bool cancel) {
			// Cancel is reset first, so with no handler the editor is shown.
			cancel = false;
			CancelEventHandler handler = (CancelEventHandler)Events[showingEditor];
			if(handler != null) {
				CancelEventArgs e = new CancelEventArgs();
				handler(this, e);
				cancel = e.Cancel;
			}
		}
		protected virtual void RaiseShownEditor() {
			EventHandler handler = (EventHandler)Events[shownEditor];
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
		protected virtual void RaiseHiddenEditor() {
			EventHandler handler = (EventHandler)Events[hiddenEditor];
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
		protected internal virtual void RaiseValidateNode(ValidateNodeEventArgs e) {
			ValidateNodeEventHandler handler = (ValidateNodeEventHandler)Events[validateNode];
			if(handler != null) handler(this, e);
		}
		protected virtual void RaiseInvalidNodeException(InvalidNodeExceptionEventArgs ex) {
			InvalidNodeExceptionEventHandler handler = (InvalidNodeExceptionEventHandler)Events[invalidNodeException];
			// The handler may change ExceptionMode before it is acted on.
			if (handler != null) handler(this, ex);
			if (ex.ExceptionMode == ExceptionMode.DisplayError) {
				DialogResult dr = MessageBox.Show(ex.ErrorText, ex.WindowCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
				// Answering No turns the error into Ignore, which cancels the edit. Yes keeps
				// DisplayError, so the edit is neither cancelled nor thrown.
				if (dr == DialogResult.No)
					ex.ExceptionMode = ExceptionMode.Ignore;
			}
			if (ex.ExceptionMode == ExceptionMode.Ignore) CancelCurrentEdit();
			if(ex.ExceptionMode == ExceptionMode.ThrowException) throw ex.Exception;
		}
		protected virtual void RaiseGetCustomNodeCellEdit(GetCustomNodeCellEditEventArgs e, ref RepositoryItem item) {
			GetCustomNodeCellEditEventHandler handler = (GetCustomNodeCellEditEventHandler)Events[getCustomNodeCellEdit];
			if(handler != null) {
				handler(this, e);
				// The repository item is replaced only when a handler gives one (a handler sets
				// null for no editor of its own). Otherwise the caller's default is kept.
				if(e.RepositoryItem != null) item = e.RepositoryItem;
			}
		}
		protected virtual void RaiseGetPreviewText(TreeListNode node, ref string text) {
			GetPreviewTextEventHandler handler = (GetPreviewTextEventHandler)Events[getPreviewText];
			if(handler != null) {
				// The handler starts from the current text, which stays unchanged when no handler
				// is attached.
				GetPreviewTextEventArgs e = new GetPreviewTextEventArgs(node, text);
				handler(this, e);
				text = e.PreviewText;
			}
		}
		bool DoSort(TreeListNodes nodes) {
			// Returns false without doing anything when sorting is locked or no column is sorted.
			if(lockSort != 0) return false;
			if(SortedColumns.Count == 0) return false;
			BeginUpdate();
			try {
				SortNodes(nodes);
				// Sorting moves nodes, so the focused row index is recomputed from the focused
				// node and that node is scrolled into view.
				focusedRowIndex = GetVisibleIndexByNode(focusedNode);
				MakeNodeVisible(FocusedNode);
			} finally {
				EndUpdate();
			}
			// True tells the caller that EndUpdate has already refreshed the layout.
			return true;
		}
	}
}
