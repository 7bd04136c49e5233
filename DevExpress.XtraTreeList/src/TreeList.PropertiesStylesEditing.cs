/*
 * Holds part of the TreeList control: focus, pressed and sized state, scroll-bar decisions, the
 * named style registry, the in-place editor lifecycle and binding to a data source. Focus changes
 * are clamped to the current RowCount and visible columns, and the focused row is mapped from an
 * absolute index to its on-screen RowInfo. Style and print-style changes mark the view info for
 * restore and relayout, or the print info for recalculation, and notify the designer. Editing
 * moves from ShowEditor to ActivateEditor, then through PostEditor to HideEditorCore, with the row
 * indicator image tracking each stage. UpdateDataSource must set CurrencyManager before
 * CastDataSource, because CreateData reads it to choose the data adapter.
 */
using System;
using System.Data;
using System.Drawing;
using System.Timers;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using System.Collections.Generic;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Helpers;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Container;
using DevExpress.Utils.Design;
using DevExpress.Utils.ButtonRepeater;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.About;
using DevExpress.XtraTreeList.Customization;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.Events;

namespace DevExpress.XtraTreeList {
#region TreeList
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient {
		#region Int properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VisibleNodesCount { get { return RowCount; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int AllNodesCount { 
			get {
				// The cached total is recalculated only when it is below the root Nodes.Count; for
				// example, a cache of 0 with 3 root nodes triggers CalcAllNodesCount.
				if(this.allNodesCount < this.Nodes.Count) this.allNodesCount = CalcAllNodesCount();
				return this.allNodesCount; 
			}
		}
		protected internal virtual int FocusedRowIndex {
			get { return this.focusedRowIndex; }
			// Out-of-range values are clamped, and with RowCount 0 the value ends at -1, since 0
			// fails the upper check and becomes RowCount - 1.
			set {
				if(value < 0) value = 0;
				if(value >= this.RowCount) value = this.RowCount - 1;
				// An unchanged index returns early, so InternalSetFocusedRowIndex runs only on a
				// real change.
				if(value == this.FocusedRowIndex) return;
				InternalSetFocusedRowIndex(value);
			}
		}
		protected internal virtual DevExpress.XtraTreeList.ViewInfo.RowInfo FocusedRow {
			get {
				DevExpress.XtraTreeList.ViewInfo.RowInfo rowInfo = null;
				// Converts the absolute focused index to a position in the rendered rows; focused
				// 12 with top 10 gives Rows[2]. A row scrolled out of view, or an entry that is
				// not a RowInfo, yields null.
				int indexInRowsLayout = this.FocusedRowIndex - this.TopVisibleNodeIndex;
				if(indexInRowsLayout > -1 && indexInRowsLayout < this.viewInfo.RowsInfo.Rows.Count) {
					rowInfo = this.viewInfo.RowsInfo.Rows[indexInRowsLayout] as DevExpress.XtraTreeList.ViewInfo.RowInfo;
				}
				return rowInfo;
			}
		}
		protected internal virtual int FocusedCellIndex {
			get { return this.focusedCellIndex; }
			// The target row is computed locally and applied only after the cell index is set.
			set {
				int focusedRowIndex = this.FocusedRowIndex;
				bool autoMoveRowFocus = IsSetOption(BehaviorOptionsFlags.AutoMoveRowFocus);
				// With 4 visible columns and AutoMoveRowFocus on, value 4 on row 5 of 10 moves
				// focus to row 6, cell 0; without the option it clamps to cell 3.
				if(value >= VisibleColumns.Count) {
					if(autoMoveRowFocus) {
						focusedRowIndex = Math.Min(focusedRowIndex + 1, this.RowCount - 1);
						if(this.FocusedRowIndex < focusedRowIndex) value = 0;
					}
					else value = VisibleColumns.Count - 1;
				}
				if(value < 0) {
					if(autoMoveRowFocus) {
						// Stepping back from cell 0 on row 5 gives row 4 and the last visible
						// column; on row 0, Math.Max keeps the row and the value stays negative.
						focusedRowIndex = Math.Max(focusedRowIndex - 1, 0);
						if(focusedRowIndex < this.FocusedRowIndex) value = VisibleColumns.Count - 1;
					}
				}
				// Returns only when neither the cell nor the row changes; a wrap with one visible
				// column changes only the row.
				if(value == this.FocusedCellIndex && focusedRowIndex == this.FocusedRowIndex) return;
				InternalSetFocusedCellIndex(value);
				// Assigning through the FocusedRowIndex setter applies its clamping and its
				// no-change check.
				this.FocusedRowIndex = Math.Min(focusedRowIndex, this.RowCount - 1);
			}
		}
		protected internal virtual TreeListColumn PressedColumn {
			get { return this.pressedColumn; }
			set {
				// Column header info is rebuilt only when the pressed column actually changes.
				if(PressedColumn != value) {
					this.pressedColumn = value;
					RefreshColumnsInfo();
				}
			}
		}
		protected internal virtual TreeListNode PressedNode {
			get { return this.pressedNode; }
			set {
				if(PressedNode != value) {
					this.pressedNode = value;
				}
			}
		}
		protected internal virtual TreeListColumn SizedColumn {
			get { return this.sizedColumn; }
			set {
				if(SizedColumn != value) {
					this.sizedColumn = value;
				}
			}
		}
		#endregion
		#region AutoWidth
		protected internal bool IsAutoWidth {
			get {
				return (this.ViewOptions & ViewOptionsFlags.AutoWidth) != 0;
			}
		}
		#endregion
		#region NewTreeListContainer
		protected internal TreeListContainerHelper ContainerHelper {
			get { return this.EditorHelper as TreeListContainerHelper; }
		}
		#endregion
		#region Properties
		[EditorAttribute("DevExpress.XtraTreeList.Design.NodesEditor, DevExpress.XtraTreeList.Design", typeof(System.Drawing.Design.UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Data"), Browsable(true)]
		public DevExpress.XtraTreeList.Nodes.TreeListNodes Nodes { get { return this.nodes; } }
		[XtraSerializableProperty(true, true, true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Browsable(false)]
		public DevExpress.XtraTreeList.Columns.TreeListColumnCollection Columns { get { return this.columns; } }
		[Browsable(false)]
		public TreeListViewInfo ViewInfo { get { return this.viewInfo; } }
		/// <summary>
		/// Subtracts the vertical scroll bar, only while it is visible, and the border; the result
		/// never drops below 0.
		/// </summary>
		protected int ClientWidth {
			get { return Math.Max(0, this.ClientSize.Width - (this.scrollInfo.VScrollVisible ? this.scrollInfo.ScrollSize : 0) - this.ViewInfo.BorderSize.Width); } 
		}
		protected int ClientHeight {
			get { return Math.Max(0, this.ClientSize.Height - (this.scrollInfo.HScrollVisible ? this.scrollInfo.ScrollSize : 0) - this.ViewInfo.BorderSize.Height); } 
		}
		protected internal virtual bool IsNeededHScrollBar { 
			get { 
				if(HorzScrollVisibility == ScrollVisibility.Never) return false; 
				if(HorzScrollVisibility == ScrollVisibility.Always) return true;
				// In auto-width mode columns shrink to fit, so a bar is needed only when their
				// minimal widths from column 0 exceed the width left after the indicator.
				if(IsAutoWidth) return this.GetMinColumnsWidthRight(0) > ClientWidth - this.viewInfo.ViewRects.IndicatorWidth;
				return this.viewInfo.ViewRects.ColumnTotalWidth > ClientWidth; 
			} 
		}
		/// <summary>
		/// Checks run from cheapest to costliest: explicit visibility, empty tree, already
		/// scrolled, then a measured or estimated fit.
		/// </summary>
		protected internal virtual bool IsNeededVScrollBar { 
			get { 
				if(VertScrollVisibility == ScrollVisibility.Never) return false; 
				if(VertScrollVisibility == ScrollVisibility.Always) return true;
				if(this.Nodes.Count == 0) return false;
				if(TopVisibleNodeIndex != 0) return true;
				// With a valid layout, any overflow of row height, visible row count, or a nonzero
				// LowestRowFooterLines requires the bar.
				if(ViewInfo.IsValid) return (this.viewInfo.ViewRects.RowsTotalHeight > this.viewInfo.ViewRects.Rows.Height) || (RowCount > this.viewInfo.VisibleRowCount) || !LowestRowFooterIsVisible;
				// Without a valid layout, estimates how many nodes fit from the top node in the
				// client height, minus the column and footer panels.
				return VisibleNodesCount > this.ViewInfo.CalcVisibleNodeCount(GetNodeByVisibleIndex(TopVisibleNodeIndex), TopVisibleNodeIndex, ClientHeight - this.ViewInfo.ColumnPanelHeight - this.ViewInfo.FooterPanelHeight); 
			} 
		}
		internal bool PreviewColumnExists { get { return Columns[PreviewFieldName] != null; } }
		private bool LowestRowFooterIsVisible  { get { return LowestRowFooterLines == 0; } }
		protected internal virtual int RowCount {
			get {
				// Uses the same lazy recount rule as AllNodesCount; the setter relayouts only when
				// the value changes.
				if(this.rowCount < this.Nodes.Count) this.rowCount = CalcRowCount();
				return this.rowCount;
			}
			set {
				if(this.rowCount != value) {
					this.rowCount = value;
					LayoutChanged();
				}
			}
		}
		#endregion
		#region Defaults
		protected override Size DefaultSize { get { return new Size(400, 200); } }
		#endregion
		#region IsIniting
		protected internal bool IsIniting { get { return IsLoading || !IsInitialized; } }
		protected virtual bool CanForceLoadNodes { get { return Nodes.Count == 0; } }
		#endregion
		#region CanUseTabKey
		private bool CanUseTab {
			get { return IsSetOption(BehaviorOptionsFlags.UseTabKey); }
		}
		#endregion
		[Browsable(false)]
		public virtual bool IsDesignMode { get { return DesignMode; } }
		#region Style
		protected virtual TreeListViewStylesInfo CreateViewStylesInfo() { return new TreeListViewStylesInfo(this); }
		/// <summary>
		/// Elements that are not ViewStyle are ignored; for other actions the handlers stay as they
		/// are, but the restore flag and designer notification still run.
		/// </summary>
		void OnStyleCollectionChanged(object sender, CollectionChangeEventArgs e) {
			ViewStyle style = e.Element as ViewStyle;
			if(style == null)
				return;
			if(e.Action == CollectionChangeAction.Add) {
				// Each added style is wired to the painter for its default alignment, and removal
				// unwires the same pair so a removed style no longer triggers relayout.
				style.Changed += new EventHandler(OnStyleChanged);
				style.GetDefaultHorzAlignment += new ViewStyleGetDefaultHorzAlignment(this.painter.OnGetDefaultHorzAlignment);
			}
			else if(e.Action == CollectionChangeAction.Remove) {
				style.Changed -= new EventHandler(OnStyleChanged);
				style.GetDefaultHorzAlignment -= new ViewStyleGetDefaultHorzAlignment(this.painter.OnGetDefaultHorzAlignment);
			}
			this.viewInfo.RC.NeedsRestore = true;
			FireChanged();
		}
		/// <summary>
		/// Cached auto row heights are cleared so they are remeasured with the new style, and
		/// columns are refitted before the layout pass.
		/// </summary>
		void OnStyleChanged(object sender, EventArgs e) {
			FireChanged();
			this.viewInfo.RC.NeedsRestore = true;
			this.viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			this.autoHeights.Clear();
			FitColumns();
			LayoutChanged();
			RefreshCustomizationForm();
		}
		/// <summary>
		/// Runs only at design time outside loading; it tells the designer's
		/// IComponentChangeService that the control changed, so the designer registers the edit.
		/// </summary>
		public void FireChanged() {
			if(!this.IsDesignMode) return;
			if(IsLoading) return;
			System.ComponentModel.Design.IComponentChangeService svc =  
				GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
			if(svc != null)
				svc.OnComponentChanged(this, null, null, null);
		}
		#region TreeLineStyle
		[Category("Appearance"), DefaultValue(LineStyle.Percent50),
		XtraSerializableProperty()]
		public LineStyle TreeLineStyle {
			get { return this.treeLineStyle; }
			set {
				if(this.treeLineStyle != value)
				{
					this.treeLineStyle = value;
					if(!IsIniting) this.viewInfo.LineBrushChanged(this.treeLineStyle, this.ViewStylesInfo.TreeLine);
					RefreshRowsInfo();
				}
			}
		}
		#endregion TreeLineStyle
		#region Styles
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public DevExpress.Utils.ViewStyleHashtable Styles { get { return this.styles; } }
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public DevExpress.Utils.ViewStyleHashtable PrintStyles { get { return this.printer.Styles; } }
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public StyleHashTable ViewStyles { get { return this.viewStyles; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Appearance")]
		public TreeListViewStylesInfo ViewStylesInfo { get { return this.viewStylesInfo; } }
		/// <summary>
		/// Two-step lookup: ViewStyles maps a view name to a style name, unmapped names are used
		/// directly, and a missing style falls back to "Row".
		/// </summary>
		public ViewStyle GetStyleByName(string name) {
			string styleName = (string)this.ViewStyles[name];
			if(styleName == null) styleName = name;
			ViewStyle style = this.Styles[styleName];
			if(style == null) style = this.Styles["Row"];
			return style;
		}
		/// <summary>
		/// Builds an identity map in which each default style name points to itself; nothing is
		/// touched while loading.
		/// </summary>
		internal void FillViewStyles(Hashtable viewStyles) {
			if(IsLoading) return;
			viewStyles.Clear();
			for(int i = 0; i < TreeListStylesInfo.DefaultStyleNames.Length; i++) {
				viewStyles.Add(TreeListStylesInfo.DefaultStyleNames[i], TreeListStylesInfo.DefaultStyleNames[i]);
			}
		}
		public void RestoreDefaultStyles() {
			if(IsLoading) return;
			// The update lock batches the re-registration of every style into a single refresh at
			// EndUpdate.
			BeginUpdate();
			try {
				RegisterDefaultStyles(true);
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// With refresh true, existing default styles are reset to their defaults; with false, only
		/// missing ones are added. All found defaults are then marked internal.
		/// </summary>
		internal void RegisterDefaultStyles(bool refresh) {
			if(refresh) this.viewInfo.RC.NeedsRestore = true;
			for(int i = 0; i < TreeListStylesInfo.Ids.Length; i++) {
				AddStyle(TreeListStylesInfo.Ids[i], refresh);
			}
			CheckDefaultStylesLoaded();
		}
		void CheckDefaultStylesLoaded() {
			for(int i = 0; i < TreeListStylesInfo.DefaultStyleNames.Length; i++) {
				ViewStyle style = Styles[TreeListStylesInfo.DefaultStyleNames[i]];
				if(style != null) style.SetStyleAsInternal();
			}
		}
		internal void AddStyle(int styleId, bool refresh) {
			ViewStyle style;
			string name = TreeListStylesInfo.DefaultStyleNames[styleId];
			// Existing styles are left alone unless refresh is requested.
			if(Styles.Contains(name)) {
				if(!refresh) return;
				style = this.Styles[name];
			} else style = this.Styles.Add(name, GetType().Name);
			TreeListStylesInfo.InitStyle(styleId, style);
		}
		internal bool IsUseStyle(string styleName) {
			ViewStyle style = GetStyleByName(styleName);
			return (style.Options & StyleOptions.StyleEnabled) != 0;
		}
		internal void OnViewStyleValueChanged(object val) {
			this.viewInfo.RC.NeedsRestore = true;
			this.viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			FireChanged();
			LayoutChanged();
		}
		#endregion Styles
		#region Print Styles
		/// <summary>
		/// Print styles only notify the designer here; their Changed handler flags the printer's
		/// info for recalculation instead of relaying out the view.
		/// </summary>
		protected internal virtual void OnPrintStyleCollectionChanged(ViewStyle s, CollectionChangeAction action) {
			if(action == CollectionChangeAction.Add) {
				s.Changed += new EventHandler(OnPrintStyleChanged);
				s.GetDefaultHorzAlignment += new ViewStyleGetDefaultHorzAlignment(this.painter.OnGetDefaultHorzAlignment);
			}
			else if(action == CollectionChangeAction.Remove) {
				s.Changed -= new EventHandler(OnPrintStyleChanged);
				s.GetDefaultHorzAlignment -= new ViewStyleGetDefaultHorzAlignment(this.painter.OnGetDefaultHorzAlignment);
			}
			FireChanged();
		}
		void OnPrintStyleChanged(object sender, EventArgs e) {
			this.printer.printInfo.NeedsRecalc = true;
			FireChanged();
		}
		#endregion
		/// <summary>
		/// A default style is serialized only if it differs from a freshly initialized default of
		/// the same id; deletable styles and unknown names leave NeedSerialize unchanged.
		/// </summary>
		protected void OnCheckIsNeedSerializeStyle(object sender, CheckIsNeedSerializeStyleEventArgs e) {
			if(e.Style == null) return;
			if(e.Style.CanDelete) return;
			int id = TreeListStylesInfo.GetStyleIdByName(e.Style.StyleName);
			if(id != -1) {
				ViewStyle st = new ViewStyle(e.Style.StyleName);
				TreeListStylesInfo.InitStyle(id, st );
				e.NeedSerialize = !st.IsFieldsEqualTo(e.Style);
			}
		}
		#endregion Style
		#region Edit Methods
		[Browsable(false)]
		public BaseEdit ActiveEditor { get { return ContainerHelper.ActiveEditor; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object EditingValue {
			// Null when no editor is active; the setter is ignored in that case.
			get { return ActiveEditor == null ? null : ActiveEditor.EditValue; }
			set { 
				if(ActiveEditor != null)
					ActiveEditor.EditValue = value;
			}
		}
		/// <summary>
		/// Posting must come first: after HideEditor, ActiveEditor is null and PostEditor would
		/// return without saving.
		/// </summary>
		public virtual void CloseEditor() {
			PostEditor();
			HideEditor();
		}
		public virtual void HideEditor() {
			HideEditorCore(true);
		}
		/// <summary>
		/// setFocus false is used on lost focus so hiding the editor does not pull focus back.
		/// Indicator image 0 marks the row as no longer edited.
		/// </summary>
		protected virtual void HideEditorCore(bool setFocus) {
			if(ActiveEditor == null) return;
			ContainerHelper.DeactivateEditor(setFocus);
			SetRowIndicatorImage(FocusedRow, 0);
			this.handler.SetControlState(TreeListState.Regular);
			this.navigationHelper.UpdateButtons();
			RaiseHiddenEditor();
		}
		public virtual void PostEditor() {
			// Nothing is written unless a node is focused and the editor holds a modified value; a
			// failed validation also returns and leaves the editor open.
			if(FocusedNode == null || ActiveEditor == null || !ActiveEditor.IsModified) return;
			object val = null;
			if(!ContainerHelper.ValidateEditor()) return;
			try {
				// The Posting flag stays set while the value is written and is always cleared in
				// finally.
				Data.DataHelper.Posting = true;
				val = EditingValue;
				// The last argument is true only for the first post on the focused node; the flag
				// set next makes later posts pass false.
				Data.SetValue(FocusedNode.Id, FocusedColumn, val, !this.isFocusedNodeDataModified);
				this.isFocusedNodeDataModified = true;
				// Only the edited cell is refreshed and invalidated, not the whole row.
				DevExpress.XtraTreeList.ViewInfo.CellInfo cell = FocusedRow[FocusedColumn];
				TreeListViewInfo.UpdateCell(cell, FocusedColumn, FocusedNode);
				Invalidate(cell.Bounds);
				RaiseCellValueChanged(new CellValueChangedEventArgs(FocusedColumn, FocusedNode, val));
			}
			catch(Exception e) {
				// Every failure reaches ContainerHelper as an EditorValueException, together with
				// the value, which is null if the failure came before it was read.
				if(!(e is EditorValueException)) {
					e = new EditorValueException(e, e.Message);
				}
				ContainerHelper.OnInvalidValueException((EditorValueException)e, val);
			}
			finally {
				Data.DataHelper.Posting = false;
			}
		}
		public virtual void ShowEditor() {
			if(!CanShowEditor) return;
			// Makes the focused column visible, then takes its cell from the focused row; no
			// editor opens if that row is off screen.
			MakeColumnVisible(viewInfo.ColumnsInfo[FocusedColumn]);
			DevExpress.XtraTreeList.ViewInfo.RowInfo row = FocusedRow;
			if(row != null) {
				DevExpress.XtraTreeList.ViewInfo.CellInfo cellInfo = row[FocusedColumn];
				if(cellInfo != null) ActivateEditor(cellInfo);
			}
		}
		void ActivateEditor(DevExpress.XtraTreeList.ViewInfo.CellInfo cell) {
			if(cell == null) return;
			// The editor bounds are the cell value area clipped to the rows region.
			Rectangle bounds = Rectangle.Intersect(cell.CellValueRect, this.viewInfo.ViewRects.Rows);
			// Activation is skipped when the clipped width is zero or less, unless the clipped
			// height equals the row height.
			if(bounds.Width <= 0 && bounds.Height != this.viewInfo.RowHeight) return;
			// Indicator images follow editing: 2 while the editor is open, 1 once the value
			// changes, 0 after it hides.
			SetRowIndicatorImage(cell.RowInfo, 2);
			ViewStyle style = CloneEditStyle(cell);
			// The editor is read-only if either the column or the cell's repository item is
			// read-only.
			ContainerHelper.ActivateEditor(cell.Item, new UpdateEditorInfoArgs(cell.ColumnInfo.Column.ReadOnly || cell.Item.ReadOnly, bounds, style, cell.EditorViewInfo.EditValue, this.LookAndFeel)); 
			if(style.HAlignment == HorzAlignment.Default) style.HAlignment = cell.ColumnInfo.DefaultCellTextAlignment;
			this.handler.SetControlState(TreeListState.Editing);
			this.navigationHelper.UpdateButtons();
			RaiseShownEditor();
		}
		/// <summary>
		/// Builds copies of the cell style and its parent, so changes to the editor's style leave
		/// the shared cell styles untouched.
		/// </summary>
		static ViewStyle CloneEditStyle(DevExpress.XtraTreeList.ViewInfo.CellInfo cell) {
			ViewStyle style = new ViewStyle();
			cell.Style.AssignTo(style);
			if(cell.ParentStyle != null) {
				ViewStyle parent = new ViewStyle();
				cell.ParentStyle.AssignTo(parent);
				style.RealParent = parent;
			}
			// A Default alignment on the copy is replaced by the column's default text alignment,
			// and the parent copy gets the same when both are Default.
			if(style.HAlignment == HorzAlignment.Default)
				style.HAlignment = cell.ColumnInfo.DefaultCellTextAlignment;
			if(style.HAlignment == HorzAlignment.Default && style.RealParent != null &&
				style.RealParent.HAlignment == HorzAlignment.Default)
				style.RealParent.HAlignment = cell.ColumnInfo.DefaultCellTextAlignment;
			return style;
		}
		#endregion
		#region EditingMethodEvents
		protected internal virtual void OnActiveEditor_ValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e) {
			SetRowIndicatorImage(FocusedRow, 1);
			// Raises the changing event with the editor's new value before anything is posted.
			RaiseCellValueChanging(new CellValueChangedEventArgs(FocusedColumn, FocusedNode, e.NewValue));
		}
		protected internal virtual void OnActiveEditor_GotFocus(object sender, EventArgs e) {
			// Focus changes made while the helper's InternalFocusLock counter is nonzero are
			// ignored.
			if(((ContainerHelper)ContainerHelper).InternalFocusLock != 0) return;
			RefreshRowsInfo();
		}
		protected internal virtual void OnActiveEditor_LostFocus(object sender, EventArgs e) {
			// Returns when focus only moved inside the editor's own parts.
			if(((ContainerHelper)ContainerHelper).InternalFocusLock != 0 || ActiveEditor != null && ActiveEditor.EditorContainsFocus)
				return;
			if(IsSetOption(BehaviorOptionsFlags.CloseEditorOnLostFocus)) {
				// Posts only when focus left the whole control; a HideException stops the method
				// with the editor still open.
				if(!HasFocus && ActiveEditor.IsModified) {
					try{
						PostEditor();
					}catch(HideException){
						return;
					}
				}
				HideEditorCore(false);
			}
			// Multi-select refreshes every row, while single select repaints just the focused row
			// with its active state updated to HasFocus.
			if(IsSetOption(BehaviorOptionsFlags.MultiSelect)) {
				RefreshRowsInfo();
			} else {
				Rectangle focusedRowRect = this.viewInfo.SetFocusedRowActive(FocusedRowIndex, HasFocus);
				this.Invalidate(focusedRowRect);
			}
		}
		void SetRowIndicatorImage(DevExpress.XtraTreeList.ViewInfo.RowInfo ri, int imageIndex) {
			// Null rows and unchanged images are skipped, so only the indicator rect is repainted
			// and only on change.
			if(ri != null && (ri.IndicatorImageIndex != imageIndex)) {
				ri.IndicatorImageIndex = imageIndex;
				Invalidate(ri.IndicatorRect);
			}
		}
		#endregion
		#region GetCellEditAndStyle
		internal RepositoryItem InternalGetCustomNodeCellEdit(TreeListColumn column, TreeListNode node) {
			// Starts from the column's editor, or the default repository item for its type, and
			// lets the event handler replace it by ref.
			RepositoryItem item = GetColumnEdit(column);
			RaiseGetCustomNodeCellEdit(new GetCustomNodeCellEditEventArgs(column, node, item), ref item);
			return item;
		}
		protected virtual RepositoryItem GetColumnEdit(TreeListColumn column) {
			if(column.ColumnEdit != null) return column.ColumnEdit; 
			return ContainerHelper.DefaultRepository.GetRepositoryItem(column.ColumnType);
		}
		internal ViewStyle InternalGetCustomNodeCellStyle(TreeListColumn column, TreeListNode node, ViewStyle style) {
			ViewStyle resultstyle = style;
			RaiseGetCustomNodeCellStyle(new GetCustomNodeCellStyleEventArgs(column, node, resultstyle), ref resultstyle);
			// A handler that sets the style to null falls back to the original style.
			if(resultstyle == null)
				resultstyle = style;
			return resultstyle;
		}
		#endregion
		public virtual object GetDataRecordByNode(TreeListNode node) {
			// Nodes of another tree list yield null, and any exception from the data lookup is
			// swallowed and also yields null.
			if(node == null || node.TreeList != this) return null;
			try {
				return Data.GetDataRow(node.Id);
			}
			catch {}
			return null;
		}
		public virtual void RefreshDataSource() {
			if(CurrencyManager != null)
				CurrencyManager.Refresh();
		}
		/// <summary>
		/// Cancelling also clears column errors; EndCurrentEdit keeps them.
		/// </summary>
		public virtual void CancelCurrentEdit() {
			EndEdit(true);
			ClearColumnErrors();
		}
		public virtual void EndCurrentEdit() {
			EndEdit(false);
		}
		protected virtual void EndEdit(bool cancel) {
			IEditableObject editableObject = GetEditableObject();
			if(editableObject == null) return;
			// While the lock is held, OnDataListChanged ignores notifications raised by EndEdit or
			// CancelEdit, except certain deletions.
			BeginLockListChanged();
			try {
				if(cancel) editableObject.CancelEdit();
				else editableObject.EndEdit();
			}
			finally {
				// The lock is released with CancelLockListChanged, and the layout is refreshed
				// after it.
				CancelLockListChanged();
			}
			LayoutChanged();
		}
		protected virtual IEditableObject GetEditableObject() {
			// Null when there is no currency manager, no current position (-1), or the current
			// item is not an IEditableObject.
			if(CurrencyManager == null || CurrencyManager.Position == -1) return null;
			return CurrencyManager.Current as IEditableObject;
		}
		#region DataSource
		protected internal DevExpress.XtraTreeList.Data.DataColumnInfo GetDataColumnInfo(string columnName) {
			if(Data == null) return null;
			return Data.GetDataColumnInfo(columnName);
		}
		internal bool IsValidColumnName(string columnName) {
			return GetDataColumnInfo(columnName) != null;
		}
		protected virtual void UpdateDataSource(bool updateContent) {
			// The counter blocks re-entry, so a nested call made while the data source is being
			// rebuilt returns at once.
			if(this.lockUpdateDataSource != 0) return;
			this.lockUpdateDataSource ++;
			try {
				CurrencyManager = GetCurrencyManager();
				CastDataSource();
				if(updateContent) DoDataSourceChanged();
			} finally {
				this.lockUpdateDataSource --;
			}
		}
		protected virtual CurrencyManager GetCurrencyManager() {
			// The manager comes from BindingContext keyed by DataSource and DataMember; it is null
			// without either the data source or the binding context.
			if(DataSource == null || this.BindingContext == null) return null;
			return (this.BindingContext[DataSource, DataMember] as CurrencyManager);
		}
		void CastDataSource() {
			// The update lock is released with CancelUpdate rather than EndUpdate.
			BeginUpdate();
			try {
				Data = CreateDataCore();
			} finally {
				CancelUpdate();
			}
		}
		TreeListData CreateDataCore() {
			// The Columns_Changed handler is detached while the data object is built and
			// reattached in finally, even if CreateData throws.
			Columns.CollectionChanged -= new CollectionChangeEventHandler(Columns_Changed);
			try {					
					return CreateData();
			}
			finally {
				Columns.CollectionChanged += new CollectionChangeEventHandler(Columns_Changed);
			}
		}
		/// <summary>
		/// Chooses the adapter: a DataView list gives DataViewData, any other bound list gives
		/// ListData, and no currency manager gives unbound NodesData.
		/// </summary>
		protected virtual TreeListData CreateData() {
			TreeListDataHelper helper = new TreeListDataHelper(this);
			if(CurrencyManager != null) {
				if(CurrencyManager.List is DataView)
					return new DataViewData(helper, CurrencyManager.List as DataView);
				else
					return new ListData(helper, CurrencyManager.List);
			}
			return new NodesData(helper);
		}
		protected virtual void LoadDataColumns() {
			// All existing columns, including sorted ones, are discarded before rebuilding from
			// the data columns.
			VisibleColumns.Clear();
			Columns.Clear();
			SortedColumns.Clear();
			int visibleIndex = 0;
			for(int i = 0; i < Data.Columns.Count; i++) {
				DataColumnInfo info = Data.Columns[i];
				// Indices count only created columns; with data columns A (skipped), B and C, B
				// gets index 0 and C gets index 1.
				if(Data.CanPopulate(info)) {
					TreeListColumn column = CreateColumn(info);
					if(column != null) {
						column.visibleIndex = visibleIndex;
						column.absoluteIndex = visibleIndex ++;
						// Only the first populated column gets the tree indent added to its width,
						// because the tree lines and buttons are drawn there.
						if(column.visibleIndex == 0) {
							column.visibleWidth += this.viewInfo.FirstColumnIndent;
							column.width = column.visibleWidth;
						}
					}
				}
			}
			NormalizeVisibleColumnIndices();
			RefreshColumnHandles();
		}
		#endregion
		protected internal virtual void OnDataListChanged(object sender, ListChangedEventArgs e) {
			// The summary footer is flagged before the lock checks, so totals are recalculated
			// even when the notification is otherwise ignored.
			this.viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
			if(this.lockReloadNodes != 0) return;
			if(this.lockListChanged != 0) {
				// Under the list-change lock, only an ItemDeleted arriving while deletingNodeID is
				// -1 is still processed.
				if(e.ListChangedType == ListChangedType.ItemDeleted && this.deletingNodeID == -1 && this.deletingNodeID != e.NewIndex) OnItemDeleted(e.NewIndex);
				return;
			}
			// Change types not listed here are ignored.
			switch(e.ListChangedType) {
				case ListChangedType.Reset: OnReset(); break;
				case ListChangedType.ItemAdded: OnItemAdded(e.NewIndex); break;
				case ListChangedType.ItemDeleted: OnItemDeleted(e.NewIndex); break;
				case ListChangedType.ItemMoved: OnItemMoved(e.OldIndex, e.NewIndex); break;
				case ListChangedType.ItemChanged: OnItemChanged(e.NewIndex); break;
				case ListChangedType.PropertyDescriptorAdded: OnPropertyDescriptorChanged(); break;
				case ListChangedType.PropertyDescriptorChanged: OnPropertyDescriptorChanged(); break;
				case ListChangedType.PropertyDescriptorDeleted: OnPropertyDescriptorChanged(); break;
			}
		}
		/// <summary>
		/// Clears and reloads everything inside one update block; focusing happens after EndUpdate,
		/// when RowCount reflects the new nodes.
		/// </summary>
		protected virtual void DoDataSourceChanged() {
			BeginUpdate();
			try {
				ClearInternalSettings();
				Nodes.Clear();
				ClearColumnErrors();
				LoadNodes();
				FitColumns();
			} finally {
				EndUpdate();
			}
			if(RowCount > 0 && !IsLoading) {
				// The node whose ID equals the currency Position gets focus, and then its first
				// cell.
				this.FocusedNode = this.FindNodeByID(Position);
				this.FocusedCellIndex = 0;
				CheckIncreaseVisibleRows();
			}
		}
		/// <summary>
		/// Unlike DoDataSourceChanged, it does not clear Nodes or column errors or refocus by
		/// Position; it only resets the focused cell to 0 when rows exist.
		/// </summary>
		protected virtual void OnReset() {
			BeginUpdate();
			try {
				ClearInternalSettings();
				ReloadNodes();
			} finally {
				EndUpdate();
			}
			if(RowCount > 0) this.FocusedCellIndex = 0;
		}
	}
	#endregion
}
