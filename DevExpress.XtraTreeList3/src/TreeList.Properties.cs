using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.Utils.Design;
using DevExpress.Utils.Serializing;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Blending;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IToolTipControlClient, IPrintable, IBasePrintable,
		IXtraSerializable, INavigatableControl, IAppearanceOwner, ISupportLookAndFeel, IDXManagerPopupMenu {
		#region Scrolling
		[DefaultValue(ScrollVisibility.Auto), Category("Layout"), XtraSerializableProperty(), Localizable(true)]
		public ScrollVisibility HorzScrollVisibility {
			get { return horzScrollVisibility; }
			set {
				if(HorzScrollVisibility != value) {
					horzScrollVisibility = value;
					LayoutChanged();
				}
			}
		}
		[DefaultValue(3), Category("Behavior"), XtraSerializableProperty()]
		public int HorzScrollStep {
			get { return horzScrollStep; }
			set {
				// The step is clamped to 1..100. Example: 0 becomes 1 and 250 becomes 100.
				value = Math.Min(100, Math.Max(value, 1));
				if(HorzScrollStep == value) return;
				horzScrollStep = value;
				LayoutChanged();
			}
		}
		[DefaultValue(ScrollVisibility.Auto), Category("Layout"), XtraSerializableProperty(), Localizable(true)]
		public ScrollVisibility VertScrollVisibility {
			get { return vertScrollVisibility; }
			set {
				if(VertScrollVisibility != value) {
					vertScrollVisibility = value;
					LayoutChanged();
				}
			}
		}
		#endregion
		#region SortedColumns
		[Browsable(false)]
		public int SortedColumnCount { 
			get {
				// While sorting is locked, SortedColumns is not relied on, so the count comes from
				// each column's SortOrder instead.
				if(lockSort == 0) return SortedColumns.Count;
				int res = 0;
				foreach(TreeListColumn column in Columns) {
					if(column.SortOrder != SortOrder.None)
						res ++;
				}
				return res;
			} 
		}
		#endregion
		#region Focus
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeListNode FocusedNode { 
			// The focused node is resolved on first read from the focused row index, so a row
			// index that was set without a node still produces a node.
			get { 
				if(focusedNode == null && FocusedRowIndex != -1)
					SetFocusedNodeCore(GetNodeByVisibleIndex(FocusedRowIndex));
				return focusedNode; 
			}
			set {
				if(FocusedNode == value) return;
				SetFocusedNode(value);
			}
		}
		#endregion
		#region Customization Form
		bool ShouldSerializeCustomizationFormBounds() { return CustomizationFormBounds != Rectangle.Empty; }
		[Browsable(false), XtraSerializableProperty()]
		public Rectangle CustomizationFormBounds { 
			get { return customizationFormBounds; } 
			set {
				// The bounds are normalized before the comparison. An empty rectangle is stored
				// but not applied to an open form.
				value = TreeListCustomizationForm.CheckCustomizationFormBounds(value);
				if(CustomizationFormBounds == value) return;
				customizationFormBounds = value;
				if(CustomizationForm != null && !value.IsEmpty)
					CustomizationForm.Bounds = CustomizationFormBounds;
			}
		}
		#endregion
		#region CurrencyManager
		protected internal TreeListData Data {
			get { return data; }
			set {
				// The control owns the data object and disposes the previous one when a new one is
				// assigned.
				if(Data != null) Data.Dispose();
				data = value;
			}
		}
		protected CurrencyManager CurrencyManager { 
			get { return currencyManager; }
			set {
				if(CurrencyManager == value) return;
				// Handlers are detached from the old manager before replacing it, so the old
				// manager no longer calls into this control.
				if(CurrencyManager != null) {
					CurrencyManager.PositionChanged -= new EventHandler(CurrencyManager_PositionChanged);
					CurrencyManager.ItemChanged -= new ItemChangedEventHandler(CurrencyManager_ItemChanged);
				}
				currencyManager = value;
				if(CurrencyManager != null) {
					CurrencyManager.PositionChanged += new EventHandler(CurrencyManager_PositionChanged);
					CurrencyManager.ItemChanged += new ItemChangedEventHandler(CurrencyManager_ItemChanged);
				}
			}
		}
		protected int Position { 
			get { 
				if(CurrencyManager == null) return -1;
				return CurrencyManager.Position;
			}
			set {
				if(CurrencyManager == null) return;
				// The position is kept between -1 and the last list index. On an empty list it is
				// always -1.
				if(value < -1) value = -1;
				if(value > CurrencyManager.List.Count - 1) value = CurrencyManager.List.Count - 1;
				if(CurrencyManager.Position == value) return;
				CurrencyManager.Position = value;
			}
		}
		#endregion
		internal ScrollInfo ScrollInfo { get { return scrollInfo; } }
		internal bool IsCellPrinting { get { return printer != null && printer.isPrinting; } }
		#region obsolete
#pragma warning disable 618
		[Browsable(false)]
		public virtual bool HasFocus {
			get { 
				// An internal focus lock counts as having focus, so focus moving into or out of an
				// editor is not seen as losing it.
				if(base.ContainsFocus || ContainerHelper.InternalFocusLock != 0) 
					return true;
				return ActiveEditor != null && ActiveEditor.EditorContainsFocus;
			}
		}
#pragma warning restore 618
		#endregion
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LeftCoord {
			get { return leftCoord; }
			set {
				// The upper bound is applied first, so the lower bound wins and the result is
				// never negative.
				if(value > viewInfo.ViewRects.ColumnTotalWidth) value = viewInfo.ViewRects.ColumnTotalWidth;
				if(value < 0) value = 0;
				if(LeftCoord != value) {
					leftCoord = value;
					DoLeftCoordChanged();
				}
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TopVisibleNodeIndex {
			get { return topVisibleNodeIndex; }
			set {
				// With RowCount 0 the value first becomes -1 and is then raised to 0.
				if(value >= RowCount) value = RowCount - 1;
				if(value < 0) value = 0;
				if(value == TopVisibleNodeIndex) return;
				InternalSetTopVisibleNodeIndex(value);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VisibleNodesCount { get { return RowCount; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int AllNodesCount { 
			get { 
				// The cached total is recalculated only when it is smaller than the number of root
				// nodes. Example: a cached 0 with 3 root nodes triggers a recount.
				if(allNodesCount < Nodes.Count)
					allNodesCount = CalcAllNodesCount();
				return allNodesCount; 
			} 
		}
		[DefaultValue(""), Category("Data"), XtraSerializableProperty()]
		public virtual string LayoutVersion { 
			get { return layoutVersion; }
			set {
				// Null is stored as an empty string, so the getter never returns null.
				if(value == null) value = string.Empty;
				layoutVersion = value;
			}
		}
		protected TreeListHandler Handler { get { return handler; } }
		#region Focus
		protected internal virtual int FocusedRowIndex { 
			get { return focusedRowIndex; }
			set {
				if(value < -1) value = -1;
				// The valid range is -1 to RowCount - 1, where -1 means no focused row. With no
				// rows any value ends as -1.
				if(value >= RowCount) value = RowCount - 1;
				if(value == FocusedRowIndex) return;
				InternalSetFocusedRowIndex(value);
			}
		}
		protected internal virtual RowInfo FocusedRow { 
			get {
				RowInfo ri = null;
				// The index is relative to the top visible row. Rows that are scrolled out of view
				// yield null.
				int index = FocusedRowIndex - TopVisibleNodeIndex;
				// The view info is recalculated here when invalid, so RowsInfo is current before
				// it is indexed.
				if(!ViewInfo.IsValid) ViewInfo.CalcViewInfo();
				if(index > -1 && index < ViewInfo.RowsInfo.Rows.Count)
					ri = ViewInfo.RowsInfo.Rows[index] as RowInfo;
				return ri;
			}
		}
		/// <summary>
		/// Moving past either end of the visible columns can wrap focus to the next or previous row
		/// when AutoMoveRowFocus is on. Example: with 5 visible columns, setting 5 on a middle row
		/// gives row + 1 and cell 0, and setting -1 gives row - 1 and cell 4. With the option off,
		/// a value past the end is clamped to the last column.
		/// </summary>
		protected internal virtual int FocusedCellIndex { 
			get { return focusedCellIndex; }
			set {
				int newFocusedRowIndex = FocusedRowIndex;
				if(value >= VisibleColumns.Count) {
					if(OptionsBehavior.AutoMoveRowFocus) {
						newFocusedRowIndex = Math.Min(newFocusedRowIndex + 1, RowCount - 1);
						if(newFocusedRowIndex > FocusedRowIndex) value = 0;
 				 	}
				else {
						value = VisibleColumns.Count - 1;
					}
				} 
				if(value < 0 && OptionsBehavior.AutoMoveRowFocus) {
					newFocusedRowIndex = Math.Max(newFocusedRowIndex - 1, 0);
					if(newFocusedRowIndex < FocusedRowIndex) value = VisibleColumns.Count - 1;
				}
				if(value == FocusedCellIndex && newFocusedRowIndex == FocusedRowIndex) return;
				InternalSetFocusedCellIndex(value);
				// The row is changed only after the cell index is stored, so the row change
				// already sees the new cell. It is capped again because RowCount may have changed
				// meanwhile.
				FocusedRowIndex = Math.Min(newFocusedRowIndex, RowCount - 1);
			}
		}
		protected internal virtual TreeListColumn PressedColumn {
			get { return pressedColumn; }
			set {
				if(PressedColumn != value) {
					pressedColumn = value;
					RefreshColumnsInfo();
				}
			}
		}
		protected internal virtual TreeListNode PressedNode {
			get { return pressedNode; }
			set {
				if(PressedNode != value) pressedNode = value;
			}
		}
		protected internal virtual TreeListColumn SizedColumn {
			get { return sizedColumn; }
			set {
				if(SizedColumn != value) sizedColumn = value;
			}
		}
		protected internal bool IsAutoWidth { get { return OptionsView.AutoWidth; } }
		protected internal TreeListContainerHelper ContainerHelper { get { return EditorHelper as TreeListContainerHelper; } }
		#endregion
		#region Content
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Category("Data"), Editor("DevExpress.XtraTreeList.Design.NodesEditor, DevExpress.XtraTreeList3.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public TreeListNodes Nodes { get { return nodes; } }
		[Browsable(false), XtraSerializableProperty(true, true, true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListColumnCollection Columns { get { return columns; } }
		[Browsable(false)]
		public TreeListViewInfo ViewInfo { get { return viewInfo; } }
		protected int ClientWidth {
			get {
				// Example: client width 400, scroll bar 17 and border 2 gives 381. The result
				// never drops below 0.
				int w = ClientSize.Width - (scrollInfo.VScrollVisible ? scrollInfo.ScrollSize : 0);
				return Math.Max(0, w - ViewInfo.BorderSize.Width);
			}
		}
		protected int ClientHeight {
			get {
				int h = ClientSize.Height - (scrollInfo.HScrollVisible ? scrollInfo.ScrollSize : 0);
				return Math.Max(0, h - ViewInfo.BorderSize.Height);
			}
		}
		protected internal virtual bool IsNeededHScrollBar {
			get {
				if(HorzScrollVisibility == ScrollVisibility.Never) return false;
				if(HorzScrollVisibility == ScrollVisibility.Always) return true;
				// In AutoWidth mode the columns shrink to fit, so the bar is needed only when
				// their minimum widths exceed the width left beside the indicator.
				if(IsAutoWidth) return GetMinColumnsWidthRight(0, false) > ClientWidth - viewInfo.ViewRects.IndicatorWidth;
				return viewInfo.ViewRects.ColumnTotalWidth > ClientWidth;
			}
		}
		protected internal virtual bool IsNeededVScrollBar {
			get {
				if(VertScrollVisibility == ScrollVisibility.Never) return false;
				if(VertScrollVisibility == ScrollVisibility.Always) return true;
				// With no nodes the scroll bar is hidden in Auto mode. A nonzero top index always
				// needs it so the user can scroll back.
				if(Nodes.Count == 0) return false;
				if(TopVisibleNodeIndex != 0) return true;
				// Valid view info is used directly. Otherwise the visible node count is estimated
				// from the height left after the column and footer panels.
				if(ViewInfo.IsValid)
					return 
						viewInfo.ViewRects.RowsTotalHeight > viewInfo.ViewRects.Rows.Height || 
						RowCount > viewInfo.VisibleRowCount || 
						!LowestRowFooterIsVisible;
				return VisibleNodesCount > ViewInfo.CalcVisibleNodeCount(
					TopVisibleNode, ClientHeight - ViewInfo.ColumnPanelHeight - ViewInfo.FooterPanelHeight);
			}
		}
		internal bool PreviewColumnExists { get { return Columns[PreviewFieldName] != null; } }
		/// <summary>
		/// The lowest row footer counts as visible only when none of its lines are cut off.
		/// </summary>
		bool LowestRowFooterIsVisible { get { return LowestRowFooterLines == 0; } }
		protected internal virtual int RowCount { 
			get { 
				// Like AllNodesCount, the cached row count is recalculated only when it falls
				// below the root node count.
				if(rowCount < Nodes.Count)
					rowCount = CalcRowCount();
				return rowCount; 
			} 
			set { 
				if(rowCount != value) {
					rowCount = value;
					LayoutChanged();
				}
			}
		}
		#endregion
		protected override Size DefaultSize { get { return new Size(400, 200); } }
		protected internal bool IsIniting { get { return IsLoading || !IsInitialized; } }
		protected virtual bool CanForceLoadNodes { get { return Nodes.Count == 0; } }
		bool CanUseTab { get { return OptionsBehavior.UseTabKey; } }
		[Browsable(false)]
		public virtual bool IsDesignMode { get { return base.DesignMode; } }
		#region Events
		#region OnChanged
		void OnAppearanceChanged(object sender, EventArgs e) {
			FireChanged();
			viewInfo.SetAppearanceDirty();
			viewInfo.RC.NeedsRestore = true;
			viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			ClearAutoHeights();
			FitColumns();
			LayoutChanged();
			RefreshCustomizationForm();
		}
		protected virtual TreeListViewStylesInfo CreateViewStylesInfo() { return new TreeListViewStylesInfo(this); }
		void OnStyleCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) {
			ViewStyle style = e.Element as ViewStyle;
			if(style == null) return;
			if(e.Action == System.ComponentModel.CollectionChangeAction.Add) {
				style.Changed += new EventHandler(OnStyleChanged);
			} else if(e.Action == System.ComponentModel.CollectionChangeAction.Remove) {
				style.Changed -= new EventHandler(OnStyleChanged);
			}
			viewInfo.RC.NeedsRestore = true;
			FireChanged();
		}
		protected virtual void OnCheckIsNeedSerializeStyle(object sender, CheckIsNeedSerializeStyleEventArgs e) {
			// Styles that cannot be deleted are excluded from serialization.
			if(e.Style == null || e.Style.CanDelete) return;
			e.NeedSerialize = false;
		}
		void OnStyleChanged(object sender, EventArgs e) {
			FireChanged();
			viewInfo.RC.NeedsRestore = true;
			viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			ClearAutoHeights();
			LayoutChanged();
			RefreshCustomizationForm();
		}
		#endregion
		public void FireChanged() {
			DesignHelper.FireChanged(this, IsLoading, IsDesignMode, GetService(typeof(IComponentChangeService)) as IComponentChangeService);
		}
		#endregion
#if XTRATREELIST3_REPEATS // repeats of DevExpress.XtraTreeList.v6.2 TreeList members; DevExpress.XtraTreeList.v6.2 is built
		#region Painting
		#region Paint Appearance
		[XtraSerializableProperty(), Category("Appearance"), DefaultValue(LineStyle.Percent50)]
		public LineStyle TreeLineStyle { 
			get { return treeLineStyle; } 
			set {
				if(treeLineStyle != value) {
					treeLineStyle = value;
					// The line brush is not rebuilt during initialization.
					if(!IsIniting)
						viewInfo.LineBrushChanged(treeLineStyle, ViewInfo.PaintAppearance.TreeLine);
					RefreshRowsInfo();
				}
			}
		}
		[DefaultValue(18), XtraSerializableProperty(), Category("Appearance")]
		public int TreeLevelWidth {
			get { return treeLevelWidth; }
			set {
				// The width is clamped to 12..40 pixels.
				if(value < 12) value = 12;
				if(value > 40) value = 40;
				if(TreeLevelWidth == value) return;
				treeLevelWidth = value;
				ViewInfo.RC.NeedsRestore = true;
				LayoutChanged();
			}
		}
		void ResetAppearance() { Appearance.Reset(); }
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListAppearanceCollection Appearance { get { return appearance; } }
		void ResetAppearancePrint() { AppearancePrint.Reset(); }
		[Category("Printing"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListPrintAppearanceCollection AppearancePrint { get { return printer.Appearance; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ViewStyleHashtable Styles { get { return styles; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public ViewStyleHashtable PrintStyles { get { return printer.Styles; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public StyleHashTable ViewStyles { get { return viewStyles; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public TreeListViewStylesInfo ViewStylesInfo { get { return viewStylesInfo; } }
		[Obsolete]
		public ViewStyle GetStyleByName(string name) { return GetStyleByNameCore(name); }
		internal ViewStyle GetStyleByNameCore(string name) {
			AppearanceObject app = Appearance.GetAppearance(name);
			if(app == null) app = new AppearanceObject();
			return new ViewStyleExAppearance(app);
		}
		internal void FillViewStyles(Hashtable viewStyles) {
			// The table is left unchanged while loading.
			if(IsLoading) return;
			viewStyles.Clear();
			for(int i = 0; i < AppearanceName.DefaultStyleNames.Length; i++) viewStyles.Add(AppearanceName.DefaultStyleNames[i], AppearanceName.DefaultStyleNames[i]);
		}
		public void RestoreDefaultStyles() {
			if(IsLoading) return;
			BeginUpdate();
			try {
				RegisterDefaultStyles(true);
			} finally {
				EndUpdate();
			}
		}
		internal void RegisterDefaultStyles(bool refresh) {
			if(refresh) viewInfo.RC.NeedsRestore = true;
			for(int i = 0; i < AppearanceName.Defaults.Length; i++) AddStyle(AppearanceName.Defaults[i], refresh);
		}
		void CheckDefaultStylesLoaded() {
			for(int i = 0; i < AppearanceName.DefaultStyleNames.Length; i++) {
				ViewStyle style = styles[AppearanceName.DefaultStyleNames[i]];
				if(style != null) style.SetStyleAsInternal();
			}
		}
		protected virtual void ConvertStyles2Appearances() {
			BeginUpdate();
			try {
				DevExpress.XtraTreeList.ViewInfo.AppearanceConverter.ConvertAppearances(styles, Appearance);
				foreach(TreeListColumn column in Columns) 
					ConvertAppearance(column.StyleName, column.AppearanceCell, true);
			} finally {
				EndUpdate();
			}
		}
		protected void ConvertAppearance(string styleName, AppearanceObject destinationAppearance, bool checkStyleOptions) {
			// A null or empty style name leaves the destination appearance untouched.
			if(styleName == null || styleName == string.Empty) return;
			DevExpress.XtraTreeList.ViewInfo.AppearanceConverter.ConvertAppearance(GetStyleByNameCore(styleName), destinationAppearance);
		}
		internal void AddStyle(StyleDefaults defaults, bool refresh) {
			ViewStyle vs;
			string key = defaults.Name;
			if(Styles.Contains(key)) {
				// An existing style is reinitialized from defaults only when refresh is requested.
				if(!refresh) return;
				vs = Styles[key];
			} else vs = Styles.Add(key, GetType().Name);
			AppearanceName.InitStyle(defaults, vs);
		}
		internal void OnViewStyleValueChanged(object val) {
			viewInfo.RC.NeedsRestore = true;
			viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
			FireChanged();
			LayoutChanged();
		}
		protected internal virtual void OnAppearancePrintChanged() {
			FireChanged();
		}
		#endregion
		internal XtraTreeListBlending Blending { get { return blending; } set { blending = value; } }
		internal bool CanUpdatePaintAppearanceBlending {
			get { return !DesignMode && Blending != null && Blending.Enabled; }
		}
		#endregion
		#region Editing
		[Browsable(false)]
		public BaseEdit ActiveEditor { get { return ContainerHelper.ActiveEditor; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object EditingValue { 
			get { return ActiveEditor != null ? ActiveEditor.EditValue : null; }
			set { if(ActiveEditor != null) ActiveEditor.EditValue = value; }
		}
		public virtual void CloseEditor() {
			PostEditor();
			HideEditor();
		}
		public virtual void HideEditor() {
			HideEditorCore(true);
		}
		protected virtual void HideEditorCore(bool setFocus) {
			if(ActiveEditor == null) return;
			ContainerHelper.DeactivateEditor(setFocus);
			UpdateRowIndicatorImage(FocusedRow);
			Handler.SetControlState(TreeListState.Regular);
			navigationHelper.UpdateButtons();
			RaiseHiddenEditor();
		}
		public virtual void PostEditor() {
			// Nothing is posted when there is no editor or its value is unmodified. A failed
			// validation also returns without posting.
			if(ActiveEditor == null || !ActiveEditor.IsModified) return;
			object val = null;
			if(!ContainerHelper.ValidateEditor()) return;
			try {
				Data.DataHelper.Posting = true;
				val = EditingValue;
				// The last argument is true only for the first post on the focused node, before
				// the modified flag is set below.
				Data.SetValue(FocusedNode.Id, FocusedColumn, val, !IsFocusedNodeDataModified);
				isFocusedNodeDataModified = true;
				UpdateFocusedNodeCellAndRaiseChanged(FocusedRow[FocusedColumn], FocusedColumn, val);
			}
			catch(Exception e) {
				// Every failure reaches the container as an EditorValueException together with the
				// value that was being posted.
				if(!(e is EditorValueException))
					e = new EditorValueException(e, e.Message);
				ContainerHelper.OnInvalidValueException(e, val);
			}
			finally {
				// The Posting flag is cleared in finally, so it never stays set after an
				// exception.
				Data.DataHelper.Posting = false;
			}
		}
		public virtual void ShowEditor() {
			if(!CanShowEditor)return;
			MakeColumnVisible(viewInfo.ColumnsInfo[FocusedColumn]);
			RowInfo ri = FocusedRow;
			if(ri != null) {
				CellInfo cell = ri[FocusedColumn];
				if(cell != null) ActivateEditor(cell);
			}
		}
		void ActivateEditor(CellInfo cell) {
			if(cell == null) return;
			Rectangle bounds = Rectangle.Intersect(cell.CellValueRect, viewInfo.ViewRects.Rows);
			// Activation stops when the cell has no visible width, unless its visible height
			// equals a full row.
			if(bounds.Width <= 0 && bounds.Height != viewInfo.RowHeight) return;
			ViewInfo.UpdateRowCellPaintAppearance(cell);
			AppearanceObject appearance = new AppearanceObject();
			AppearanceHelper.Combine(appearance, new AppearanceObject[] {
																			cell.Item.Appearance, 
																			ViewInfo.PaintAppearance.FocusedCell, 
																			ViewInfo.PaintAppearance.Row,
																			cell.PaintAppearance
																			});
			// The horizontal alignment comes from the cell's paint appearance regardless of the
			// combined result.
			appearance.TextOptions.HAlignment = cell.PaintAppearance.HAlignment;
			// The editor is read-only when either the column or the repository item is read-only.
			ContainerHelper.ActivateEditor(cell.Item, new UpdateEditorInfoArgs(cell.ColumnInfo.Column.ReadOnly || cell.Item.ReadOnly,
				bounds, appearance, cell.EditorViewInfo.EditValue, ElementsLookAndFeel, cell.EditorViewInfo.ErrorIconText));
			Handler.SetControlState(TreeListState.Editing);
			UpdateRowIndicatorImage(cell.RowInfo);
			navigationHelper.UpdateButtons();
			RaiseShownEditor();
		}
		protected internal virtual void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e) {
			RaiseCellValueChanging(new CellValueChangedEventArgs(FocusedColumn, FocusedNode, e.NewValue));
		}
		protected internal virtual void OnActiveEditor_Modified(object sender, EventArgs e) {
			isFocusedNodeDataModified = true;
			UpdateRowIndicatorImage(FocusedRow);
		}
		protected internal virtual void OnActiveEditor_GotFocus(object sender, EventArgs e) {
			if(ContainerHelper.InternalFocusLock != 0) return;
			RefreshRowsInfo();
		}
		protected internal virtual void OnActiveEditor_LostFocus(object sender, EventArgs e) {
			// Focus moving inside the editor itself, or a focus lock, is not treated as losing
			// focus.
			if(ContainerHelper.InternalFocusLock != 0 || (ActiveEditor != null && ActiveEditor.EditorContainsFocus)) return;
			if(OptionsBehavior.CloseEditorOnLostFocus) {
				// The value is posted on focus loss only when focus has left the whole control and
				// the editor was modified.
				if(!HasFocus && ActiveEditor.IsModified) {
					try {
						PostEditor();
					} catch(HideException) {
						return;
					}
				}
				HideEditorCore(false);
			}
			if(OptionsSelection.MultiSelect)
				RefreshRowsInfo();
			else 
				UpdateFocusedNode();
		}
		void UpdateRowIndicatorImage(RowInfo ri) {
			if(ri == null) return;
			int idx = ViewInfo.GetRowIndicatorImageIndex(ri);
			if(ri.IndicatorInfo.ImageIndex != idx) {
				ri.IndicatorInfo.ImageIndex = idx;
				base.Invalidate(ri.IndicatorInfo.Bounds);
			}
		}
		#endregion
		internal RepositoryItem InternalGetCustomNodeCellEdit(TreeListColumn column, TreeListNode node) {
			// Handlers may replace the column editor through the ref argument.
			RepositoryItem res = GetColumnEdit(column);
			GetCustomNodeCellEditEventArgs args = new GetCustomNodeCellEditEventArgs(column, node, res);
			RaiseGetCustomNodeCellEdit(args, ref res);
			return res;
		}
#endif
	}
}
