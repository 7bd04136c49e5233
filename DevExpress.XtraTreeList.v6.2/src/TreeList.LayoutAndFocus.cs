namespace DevExpress.XtraTreeList {
	using System;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using DevExpress.Utils;
	using DevExpress.Accessibility;
#if DXPORTABLE
	using DevExpress.Printing.Exports;
#else
#endif
	using DevExpress.XtraTreeList.Columns;
	using DevExpress.XtraTreeList.Nodes;
	using DevExpress.XtraTreeList.Dragging;
	using DevExpress.XtraTreeList.ViewInfo;
	using DevExpress.XtraTreeList.Nodes.Operations;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.LookAndFeel;
	using DevExpress.XtraTreeList.Handler;
	using DevExpress.Utils.Serializing;
	using DevExpress.XtraPrinting;
	using DevExpress.Utils.Drawing;
	using DevExpress.Utils.About;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Container;
	using DevExpress.XtraTreeList.Localization;
	using DevExpress.XtraTreeList.Accessibility;
	using DevExpress.Utils.Controls;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.Utils.Serializing.Helpers;
	using System.Threading;
#if !SL
	using DevExpress.XtraTreeList.Printing;
#if !DXPORTABLE
	using System.Drawing.Printing;
	#endif
#else
	using DevExpress.Xpf.Printing;
#endif

	public partial class TreeList  : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient, IAppearanceOwner, ISupportLookAndFeel, IDXManagerPopupMenu, IAccessibleGrid, IXtraSerializableLayout{
		protected override bool ProcessDialogKey(Keys keyData) {
			Keys key = keyData & Keys.KeyCode;
			if (key == Keys.Down || key == Keys.Up || key == Keys.Left || key == Keys.Right) return false;
			if (key == Keys.Tab && CanUseTab) return false;
			if ((key == Keys.Return || key == Keys.Escape) && State == TreeListState.Editing) return false;
			return base.ProcessDialogKey(keyData);
		}

		#region InitDefaultOptions
		public void SetDefaultOptionsView() {
			OptionsView.Assign(CreateOptionsView());
		}
		public void SetDefaultBehaviorOptions() {
			OptionsBehavior.Assign(CreateOptionsBehavior());
		}
		
		public void SetDefaultPrintOptions() {
			OptionsPrint.Assign(CreateOptionsPrint());
		}
		
		public void SetDefaultSelectionOptions() {
			OptionsSelection.Assign(CreateOptionsSelection());
		}
		#endregion
		#region Lock Update
		public virtual void BeginUpdate() {
			lockUpdate ++;
		}
		public virtual void EndUpdate() {
			if(--lockUpdate == 0) LayoutChanged();
		}
		public virtual void CancelUpdate() {
			lockUpdate --;
		}
		public virtual void BeginSort() {
			BeginUpdate();
			lockSort++;
		}
		public virtual void EndSort() {
			EndUpdate();
			if(--lockSort == 0) DoSort(Nodes, true);
		}
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			scrollInfo.CreateHandles();
		}
		private void BeginLockRefresh() {
			lockRefresh++;
		}
		private void CancelLockRefresh() {
			lockRefresh--;
		}
		public override void Refresh() {
			ViewInfo.IsValid = false;
			if(lockRefresh == 0) base.Refresh();
		}
		protected bool IsLockUpdate { get { return lockUpdate != 0; }}
		#endregion
		#region Layout
		public virtual void LayoutChanged() {
			this.HideEditor();
			if(IsLockUpdate || IsIniting || TreeListDisposing || IsDeserializing) return;
			NormalizeVisibleColumnIndices();
			ViewInfo.IsValid = false;
			this.UpdateLayout();
			this.Invalidate();
		}
		protected virtual void UpdateLayout() {
			if(ViewInfo.IsValid || IsLockUpdate) return;
			FitColumns();
			ViewInfo.CalcViewInfo();
			UpdateScrollBars();
			navigationHelper.UpdateButtons();
			RaiseLayoutUpdated();
		}
		private void UpdateScrollBars() {
			if(IsLockUpdate || lockScrollUpdate != 0) return;
			lockScrollUpdate ++;
			try {
				bool hScrollWasVisible = scrollInfo.HScrollVisible;
				bool vScrollWasVisible = scrollInfo.VScrollVisible;
				UpdateHScrollBar();
				UpdateVScrollBar();
				UpdateHScrollBar();
				UpdateVScrollBar();
				if(hScrollWasVisible != scrollInfo.HScrollVisible || vScrollWasVisible != scrollInfo.VScrollVisible) {
					viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
					LayoutChanged();
					scrollInfo.ClientRect = Rectangle.Empty;
				}
				scrollInfo.ClientRect = viewInfo.CalcScrollRect(viewInfo.ViewRects.Window);
				viewInfo.CalcBeyondScrollSquare();
			} 
			finally {
				lockScrollUpdate --;
			}
		}
		private void UpdateHScrollBar() {
			scrollInfo.HScrollVisible = IsNeededHScrollBar;
			if(scrollInfo.HScrollVisible) {
				scrollInfo.HScrollRange = viewInfo.ViewRects.ColumnTotalWidth;
				scrollInfo.HScroll.SmallChange = HorzScrollStep;
				scrollInfo.HScroll.LargeChange = viewInfo.ViewRects.Client.Width > 0 ? viewInfo.ViewRects.Client.Width : 0;
				scrollInfo.HScrollPos = LeftCoord;
				scrollInfo.CheckHScroll();
			}
			else if(this.HorzScrollVisibility != DevExpress.XtraTreeList.ScrollVisibility.Never) LeftCoord = 0;
		}
		private void UpdateVScrollBar() {
			scrollInfo.VScrollVisible = IsNeededVScrollBar;
			if(scrollInfo.VScrollVisible) {
				scrollInfo.VScrollRange = Math.Max(0, RowCount - 1 + LowestRowFooterLines);
				scrollInfo.VScrollPos = TopVisibleNodeIndex;
				int sc = viewInfo.VisibleRowCount;
				if(sc < 1) sc = 1;
				scrollInfo.VScroll.LargeChange = sc;
			}
		}
		private int LowestRowFooterLines {
			get {
				if(!OptionsView.ShowRowFooterSummary) return 0;
				RowsInfo rin = viewInfo.RowsInfo;
				int count = rin.Rows.Count;
				if(count > 0 && ((RowInfo)rin.Rows[count - 1]).VisibleIndex == RowCount - 1) {
					int unvisibleLines = rin.GetUnvisibleRowFooterLinesCount((RowInfo)rin.Rows[count - 1], viewInfo.ViewRects.Rows.Bottom);
					return unvisibleLines * Convert.ToInt32((float)viewInfo.RC.GroupFooterHeight / (float)viewInfo.RowHeight);
				}
				return 0;
			}
		}
		private void InternalSetTopVisibleNodeIndex(int newTopVisibleNodeIndex) {
			if(newTopVisibleNodeIndex + viewInfo.VisibleRowCount >= RowCount + LowestRowFooterLines) newTopVisibleNodeIndex = RowCount + LowestRowFooterLines - viewInfo.VisibleRowCount;
			if(newTopVisibleNodeIndex < 0) newTopVisibleNodeIndex = 0;
			if(newTopVisibleNodeIndex == TopVisibleNodeIndex) return;
			CloseEditor();
			SetTopVisibleNodeIndexCore(newTopVisibleNodeIndex + rowAsFooterCount);
			DoTopVisibleNodeIndexChanged();
		}
		
		protected internal virtual TreeListNode TopVisibleNode {
			get {
				if(topVisibleNode == null) SetTopVisibleNode(this.GetNodeByVisibleIndex(TopVisibleNodeIndex));
				return topVisibleNode;
			}
		}
		private void SetTopVisibleNode(TreeListNode value) {
			topVisibleNode = value;
		}
		internal void NullTopVisibleNode() {
			SetTopVisibleNode(null);
		}
		internal void SetTopVisibleNodeIndexCore(int value) {
			int delta = value - TopVisibleNodeIndex;
			topVisibleNodeIndex = value;
			TreeListNode newNode = null;
			if(IsInitialized && topVisibleNode != null) {
				if(delta == 1) newNode = TreeListNodesIterator.GetNextVisible(topVisibleNode);
				if(delta == -1) newNode = TreeListNodesIterator.GetPrevVisible(topVisibleNode);
			}
			SetTopVisibleNode(newNode);
		}
		private void SetFocusedRowIndexCore(int value) {
			focusedRowIndex = value;
		}
		private void SetCurrentSetFocusCore(TreeListNode value) {
			currentSetFocus = value;
		}
		private void ResetRowCount() {
			rowCount = -1;
		}
		private void ResetNodesCounters() {
			ResetRowCount();
			allNodesCount = -1;
		}
		private void DoTopVisibleNodeIndexChanged() {
			if(IsIniting) return;
			ViewInfo.IsValid = false;
			UpdateVScrollBar();
			Invalidate();
			RaiseTopVisibleNodeIndexChanged();
		}
		#endregion
		#region Focused Node and Focused Row
		private void CheckFocusedNodeSelected() {
			if(!OptionsSelection.MultiSelect)
				Selection.InternalSet(FocusedNode);
			else {
				if(Selection.Count == 0) {
					BeginUpdate();
					try {
						Selection.Set(FocusedNode);
					}
					finally {
						CancelUpdate();
					}
				}
			}
		}
		internal void InternalSetFocusedRowIndex(int newFocusedRowIndex) {
			if(currentSetFocus != null) return;
			SetCurrentSetFocusCore(GetNewFocusedNodeByVisibleIndex(newFocusedRowIndex));
			CloseEditor();
			bool modify = IsFocusedNodeDataModified;
			bool doChange = false;
			try {
				doChange = CanFocusNode(FocusedNode, currentSetFocus);
			}
			finally {
				if(!doChange) SetCurrentSetFocusCore(null);
			}
			if(!doChange) return;
			
			int oldFocusedRowIndex = focusedRowIndex;
			TreeListNode oldFocusedNode = FocusedNode;
			
			SetFocusedRowIndexCore(newFocusedRowIndex);
			int oldTopVisibleNodeIndex = TopVisibleNodeIndex;
			int selectedCount = Selection.Count;
			SetFocusedNodeCore(currentSetFocus);
			SetCurrentSetFocusCore(null);
			CheckFocusedNodeSelected();

			rowAsFooterCount = GetRowsAsFootersCount(oldFocusedRowIndex, newFocusedRowIndex);
			int visibleNodeCount = ViewInfo.CalcVisibleNodeCount(TopVisibleNode);
			if(TopVisibleNodeIndex + visibleNodeCount <= FocusedRowIndex) {
				TopVisibleNodeIndex = FocusedRowIndex - visibleNodeCount + 1;
			}
			if(FocusedRowIndex < TopVisibleNodeIndex) {
				TopVisibleNodeIndex = FocusedRowIndex;
			}
			rowAsFooterCount = 0;
			UpdateFocusedRowInfo(oldFocusedRowIndex, oldTopVisibleNodeIndex, selectedCount);
			Position = FocusedNode != null? FocusedNode.Id : 0;
			navigationHelper.UpdateButtons();
			RaiseAfterFocusNode(FocusedNode);
			RaiseFocusedNodeChanged(oldFocusedNode, FocusedNode);
			if(canFilterNodes) {
				PerformFilteringNodes();
				canFilterNodes = false;
			}
			if(modify) DoSort(Nodes, true);
		}
		private void UpdateFocusedNode() {
			Rectangle rect = viewInfo.SetFocusedRowActive(FocusedRowIndex, HasFocus);
			Invalidate(rect);
		}
		private void UpdateFocusedRowInfo(int oldfocusedRowIndex, int oldTopVisibleNodeIndex, int selectedCount) {
			if(IsLockUpdate) return;
			if(oldTopVisibleNodeIndex != TopVisibleNodeIndex || !ViewInfo.IsValid) return;
			int rowInfoIndex = oldfocusedRowIndex - TopVisibleNodeIndex;
			if(rowInfoIndex < viewInfo.RowsInfo.Rows.Count && rowInfoIndex > -1) {
				RowInfo oldFocusedNodeInfo = (RowInfo)viewInfo.RowsInfo.Rows[rowInfoIndex];
				if(FocusedRowIndex - TopVisibleNodeIndex > -1) {
					RowInfo newFocusedNodeInfo = (RowInfo)viewInfo.RowsInfo.Rows[FocusedRowIndex - TopVisibleNodeIndex];
					viewInfo.ChangeFocusedRow(newFocusedNodeInfo, oldFocusedNodeInfo);
					Invalidate(newFocusedNodeInfo.Bounds);
				}
				Invalidate(oldFocusedNodeInfo.Bounds);
			}
			else {
				UpdateFocusedNode();
			}
			if(selectedCount > 1) RefreshRowsInfo();
		}
		#endregion
		#region Sort
		private bool DoSort(TreeListNodes nodes, bool makeFocusedNodeVisible) {
			if(lockSort != 0) return false;
			if(SortedColumns.Count == 0) return false;
			OnStartSorting();
			try {
				SortNodes(nodes);
				SetFocusedRowIndexCore(GetVisibleIndexByNode(focusedNode));
				if(makeFocusedNodeVisible)
					MakeNodeVisible(FocusedNode);
			}
			finally {
				OnEndSorting();
			}
			return true;
		}
		protected virtual void OnStartSorting() {
			NullTopVisibleNode();
			BeginUpdate();
			RaiseStartSorting();
		}
		protected virtual void OnEndSorting() {
			EndUpdate();
			RaiseEndSorting();
		}
		private void SortNodes(TreeListNodes nodes) {
			foreach(TreeListNode node in nodes) 
				if(node.HasChildren) 
					SortNodes(node.Nodes);
			nodes.SortNodes(nodesComparer);
		}
		#endregion		
		#region Refresh
		protected internal void RefreshRowsInfo() {
			if(IsLockUpdate) return;
			viewInfo.RowsInfo.Clear();
			viewInfo.BriefCalcRowsInfo();
			Invalidate(viewInfo.ViewRects.Rows);
		}
		protected internal void RefreshColumnsInfo() {
			if(IsLockUpdate) return;
			viewInfo.ColumnsInfo.Columns.Clear();
			viewInfo.CalcColumnsInfo();
			Invalidate(viewInfo.ViewRects.ColumnPanel);
		}
		#endregion
		#region Focused Column
		private void InternalSetFocusedCellIndex(int newFocusedCellIndex) {
			CloseEditor();
			int oldFocusedCellIndex = focusedCellIndex;
			newFocusedCellIndex = GetNearestCanFocusedColumnIndex(newFocusedCellIndex);
			focusedCellIndex = newFocusedCellIndex;
			if(oldFocusedCellIndex != newFocusedCellIndex) {
				ColumnInfo ci = viewInfo.ColumnsInfo[VisibleColumns[newFocusedCellIndex]];
				if(ci != null) {
					bool makevisible = MakeColumnVisible(ci) || !ViewInfo.IsValid;
					if(makevisible) RefreshRowsInfo();
					else {
						viewInfo.ChangeFocusedCell(FocusedRow, newFocusedCellIndex, oldFocusedCellIndex);
						InvalidateFocusedRowCells();
					}
				}
				RaiseFocusedColumnChanged(newFocusedCellIndex, oldFocusedCellIndex);
			}
		}
		private bool MakeColumnVisible(ColumnInfo ci) {
			Rectangle bounds = ci.Bounds;
			if(bounds.Left < viewInfo.ViewRects.Client.Left + viewInfo.ViewRects.IndicatorWidth) {
				LeftCoord -= viewInfo.ViewRects.Client.Left + viewInfo.ViewRects.IndicatorWidth - ci.Bounds.Left;
				return true;
			}
			if(bounds.Left + ci.Column.VisibleWidth > viewInfo.ViewRects.Client.Right) {
				LeftCoord += ci.Bounds.Left + Math.Min(viewInfo.ViewRects.Client.Width - viewInfo.ViewRects.IndicatorWidth, ci.Column.VisibleWidth) - viewInfo.ViewRects.Client.Right;
				return true;
			}
			return false;
		}
		#endregion
		#region Focused Row
		internal void SetFocusedNodeCandidate(TreeListNode node) {
			focusedNodeCandidate = node;
		}
		internal void MoveFocusedRow(int delta) {
			if(delta == 1) focusedNodeCandidate = TreeListNodesIterator.GetNextVisible(FocusedNode);
			else if(delta == -1) focusedNodeCandidate = TreeListNodesIterator.GetPrevVisible(FocusedNode);
			try {
				FocusedRowIndex = Math.Max(0, FocusedRowIndex + delta);	
			}finally { focusedNodeCandidate = null;}
		}
		private TreeListNode GetNewFocusedNodeByVisibleIndex(int newFocusedRowIndex) {
			if(focusedNodeCandidate != null) return focusedNodeCandidate;
			return GetNodeByVisibleIndex(newFocusedRowIndex);
		}
		#endregion
		#region Clear settings
		private void ClearInternalSettings() {
			ClearInternalSettings(true);
		}
		private void ClearInternalSettings(bool resetFocusCoords) {
			leftCoord = 0;
			focusedCellIndex = -1;
			ResetNodesCounters();
			rowAsFooterCount = 0;
			if(resetFocusCoords) {
				SetTopVisibleNodeIndexCore(0);
				SetFocusedRowIndexCore(-1);
			}
			Selection.Clear();
			viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			viewInfo.IsValid = false;
			isFocusedNodeDataModified = false;
			SetFocusedNodeCore(null);
			ClearAutoHeights();
			ContainerHelper.DeactivateEditor(false);
		}
		#endregion
		#region Sorting
		public void ClearSorting() {
			if(SortedColumnCount == 0) return;
			BeginUpdate();
			try {
				RecalcSortColumns(null, true);
			} finally {
				EndUpdate();
			}
		}
		internal void RefreshSortColumns() {
			SortedColumns.Clear();
			foreach (TreeListColumn col in Columns) {
				if (col.SortOrder != SortOrder.None) SortedColumns.Add(col);
			}
		}
		internal void RecalcSortColumns(TreeListColumn column, bool clearSortedColumns) {
			if(clearSortedColumns) SortedColumns.Clear();
			if (column != null) {
				int index = SortedColumns.IndexOf(column);
				if (index < 0) {
					if (column.SortOrder != SortOrder.None) {
						SortedColumns.Add(column);
					}
				}
				else {
					if (column.SortOrder == SortOrder.None) SortedColumns.RemoveAt(index);
				}
			}
			foreach (TreeListColumn col in Columns) {
				if (SortedColumns.IndexOf(col) < 0) {
					col.sortOrder = SortOrder.None;
				}
			}
			DoSort(Nodes, true);
		}
		#endregion
		[Obsolete("You should use the 'CalcHitInfo' method instead of 'GetHitInfo'"),
		EditorBrowsable(EditorBrowsableState.Never)]
		public TreeListHitInfo GetHitInfo(Point pt) {
			return CalcHitInfo(pt);
		}
		public TreeListHitInfo CalcHitInfo(Point pt) {
			TreeListHitTest ht = Handler.GetHitTest(pt);
			return new TreeListHitInfo(ht);
		}
		internal bool IsComponentSelected(object component) {
			return Handler.IsComponentSelected(component);
		}
		private void ClearAutoHeights() {
			ClearAutoHeights(false);
		}
		private void ClearAutoHeights(bool checkOddEven) {
			bool canClearAutoHeights = checkOddEven? (OptionsView.EnableAppearanceEvenRow || OptionsView.EnableAppearanceOddRow): true;
			if(canClearAutoHeights)
				autoHeights.Clear();
		}
		
		protected internal virtual bool CanIncrementalSearch(TreeListColumn column) {
			BaseEditViewInfo viewInfo = CreateColumnEditViewInfo(column);
			if(!viewInfo.IsSupportIncrementalSearch)
				return false;
			return OptionsBehavior.AllowIncrementalSearch && column.AllowIncrementalSearch;
		}
		protected internal virtual BaseEditViewInfo CreateColumnEditViewInfo(TreeListColumn column) {
			RepositoryItem item = GetNodeCellRepositoryItem(column);
			if(item != null) {
				BaseEditViewInfo info = item.CreateViewInfo();
				return info;
			}
			return null;
		}	
		protected internal virtual RepositoryItem GetNodeCellRepositoryItem(TreeListColumn column) {
			if(column == null) return null;
			RepositoryItem item = column.ColumnEdit;
			if(item == null) item = GetColumnDefaultRepositoryItem(column);	   
			return item;
		}
		protected internal virtual RepositoryItem GetColumnDefaultRepositoryItem(TreeListColumn column) {
			return ContainerHelper.DefaultRepository.GetRepositoryItem((column == null ? typeof(string) : column.ColumnType));		
		}
		internal void InvalidateDragArrow() {
			Invalidate(new Rectangle(viewInfo.ViewRects.Rows.Left + viewInfo.ViewRects.IndicatorWidth, 
				viewInfo.ViewRects.Rows.Top, Painter.NodeDragImages.ImageSize.Width, viewInfo.ViewRects.Rows.Height));
		}
		protected void InvalidateFocusedRowCells() {
			if(FocusedRow != null) Invalidate(FocusedRow.DataBounds);
		}
		public virtual void InvalidateColumnPanel() {
			if(OptionsView.ShowColumns) Invalidate(viewInfo.ViewRects.ColumnPanel);
		}
		public virtual void InvalidateColumnHeader(TreeListColumn column) {
			ColumnInfo info = viewInfo.ColumnsInfo[column];
			if(info != null) Invalidate(info.Bounds);
		}
		public virtual void InvalidateNodes() {
			Invalidate(viewInfo.ViewRects.Rows);
		}
		public virtual void InvalidateNode(TreeListNode node) {
			RowInfo info = viewInfo.RowsInfo[node];
			if(info != null) Invalidate(info.Bounds);
		}
		public virtual void InvalidateCell(TreeListNode node, TreeListColumn column) {
			if(node == FocusedNode && column == FocusedColumn && ActiveEditor != null) {
				ActiveEditor.Refresh();
				return;
			}
			RowInfo ri = viewInfo.RowsInfo[node];
			if(ri == null) return;
			CellInfo info = ri[column];
			if(info != null) Invalidate(info.Bounds);
		}
		public virtual void InvalidateSummaryFooterPanel() {
			if(OptionsView.ShowSummaryFooter) Invalidate(viewInfo.ViewRects.Footer);
		}
		public virtual void BeginUnboundLoad() {
			BeginSort();
			LockReloadNodes();
			lockUnbound++;			
		}
		public virtual void EndUnboundLoad() {
			lockUnbound--;
			CorrectIndentWidth();
			UnlockReloadNodes();
			EndSort();			
		}
		private void OnHScroll(object sender, System.EventArgs e) {
			try {
				ContainerHelper.BeginAllowHideException();
				LeftCoord = scrollInfo.HScrollPos;
			}
			catch(HideException) {
				UpdateHScrollBar();
			}
			finally {
				ContainerHelper.EndAllowHideException();
			}
		}
		private void OnVScroll(object sender, System.EventArgs e) {
			try {
				ContainerHelper.BeginAllowHideException();
				TopVisibleNodeIndex = scrollInfo.VScrollPos;
			}
			catch(HideException) {
				UpdateVScrollBar();
			}
			finally {
				ContainerHelper.EndAllowHideException();
			}
		}	
		
		protected void DoLeftCoordChanged() {
			CloseEditor();
			if(IsLockUpdate) return;
			viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			Refresh();
			RaiseLeftCoordChanged();
		}
		protected internal virtual bool OnBeforeChangeExpanded(TreeListNode node, bool newVal) {
			bool allow = true;
			if(newVal) RaiseBeforeExpand(node, ref allow);
			else RaiseBeforeCollapse(node, ref allow);	
			return allow;
		}

		protected internal virtual void OnAfterChangeExpanded(TreeListNode node, int prevIndex) {
			TreeListNode oldFocusedNode = this.FocusedNode;
			bool fireFocused = OnChangeNodeState(prevIndex, node.Expanded);
			if(node.Expanded) {
				RaiseAfterExpand(node);
				node.HasChildren = node.Nodes.Count > 0;
				return;
			}
			RaiseAfterCollapse(node);
			if(oldFocusedNode == null) return;
			if(oldFocusedNode.HasAsParent(node)) {
				if(CanFocusNode(oldFocusedNode, node)) {
					Position = node.Id;
					FocusedNode = node;
					if(oldFocusedNode != FocusedNode) {
						Selection.InternalRemove(oldFocusedNode);
						Selection.Add(FocusedNode);
					}
				}
				else {
					SetFocusedNodeCore(null);
					SetFocusedRowIndexCore(-1);
					Selection.InternalClear();
					RefreshRowsInfo();
					fireFocused = true;
				}
				if(fireFocused) RaiseFocusedNodeChanged(oldFocusedNode, this.focusedNode);
			}
		}
		private bool OnChangeNodeState(int absoluteIndex, bool expand) {
			if(absoluteIndex == -1) {
				this.ResetRowCount();
				return false;
			}
			int oldRowCount = this.RowCount;
			this.ResetRowCount();
			bool fireFocused = false;
			int delta = oldRowCount - RowCount;
			BeginUpdate();
			try {
				CloseEditor();
				if(expand) {
					if(FocusedRowIndex > absoluteIndex) {
						SetFocusedRowIndexCore(focusedRowIndex - delta);
					}
				}
				else  {
					if(FocusedRowIndex == absoluteIndex) return fireFocused;
					if(FocusedRowIndex > absoluteIndex) {
						SetFocusedRowIndexCore(Math.Max(absoluteIndex, FocusedRowIndex - delta));
						SetFocusedNodeCore(this.GetNodeByVisibleIndex(focusedRowIndex));
						TopVisibleNodeIndex -= delta;
						fireFocused = true;
						if(!this.OptionsSelection.MultiSelect) Selection.InternalSet(this.focusedNode);
					}
					else {
						if(this.TopVisibleNodeIndex > 0) {
							delta = this.RowCount - ViewInfo.CalcVisibleNodeCount(TopVisibleNode);
							if(delta <= TopVisibleNodeIndex) TopVisibleNodeIndex = delta;
						}
					}
				}
			}
			finally {
				EndUpdate();
			}
			return fireFocused;
		}

		protected virtual void OnOptionsViewChanged(object sender, BaseOptionChangedEventArgs e) {
			if(e.Name == "ShowIndicator") viewInfo.CalcIndicatorWidth();
			viewInfo.RC.NeedsRestore = true;
			viewInfo.SummaryFooterInfo.NeedsRecalcRects = e.Name == "ShowSummaryFooter" || e.Name == "AutoWidth" || e.Name == "ShowIndicator";
			if(e.Name == "EnableAppearanceEvenRow" || e.Name == "EnableAppearanceOddRow")
				ClearAutoHeights();
			LayoutChanged();
		}

		protected virtual void OnOptionsBehaviorChanged(object sender, BaseOptionChangedEventArgs e) {
			if(e.Name == "DragNodes") this.AllowDrop = OptionsBehavior.DragNodes; 
			if(e.Name == "MultiSelect") Selection.Set(FocusedNode);
			if(e.Name == "AutoNodeHeight") LayoutChanged();
			if(e.Name == "SmartMouseHover" && base.IsHandleCreated) mouseIn = RectangleToScreen(Bounds).Contains(System.Windows.Forms.Cursor.Position);
		}
		protected virtual void OnOptionsPrintChanged(object sender, BaseOptionChangedEventArgs e) {
			if(e.Name == "UsePrintStyles") printer.PrintLayoutChanged();
			if(e.Name == "AutoRowHeight") printer.PrintLayoutChanged();
		}

		protected virtual void OnOptionsSelectionChanged(object sender, BaseOptionChangedEventArgs e) {
			LayoutChanged();
		}
	}

}
