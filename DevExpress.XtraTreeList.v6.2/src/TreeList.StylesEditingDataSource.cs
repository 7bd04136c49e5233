/*
 * Handles three jobs for the tree list: appearance and legacy style settings, the in-place cell
 * editor, and the data source binding. Legacy named styles are kept in `Styles` and turned into
 * `AppearanceObject` settings by `ConvertStyles2Appearances` and `GetStyleByNameCore`. The editor
 * goes through `ShowEditor`, then `PostEditor`, then `HideEditor`. `CloseEditor`, `OnValidating`
 * and the editor focus handlers drive that sequence, and all of them share the `closingEditor`
 * counter and the `isFocusedNodeDataModified` flag. On the data side, `UpdateDataSource` picks a
 * `TreeListData` implementation from the currency manager or data source. List change
 * notifications then arrive at `OnDataListChanged`, which adds, deletes, moves or fully reloads
 * nodes, and `ReloadNodes` restores focus by node ID afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Blending;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {
    public partial class TreeList : EditorContainer, DevExpress.XtraPrinting.IPrintable, DevExpress.XtraPrinting.IBasePrintable, DevExpress.Utils.Serializing.IXtraSerializable, INavigatableControl, IToolTipControlClient, IAppearanceOwner, DevExpress.LookAndFeel.ISupportLookAndFeel, DevExpress.Utils.Menu.IDXManagerPopupMenu, DevExpress.Accessibility.IAccessibleGrid, DevExpress.Utils.Serializing.IXtraSerializableLayout {
        [DevExpress.Utils.Serializing.XtraSerializableProperty]
        [Category("Appearance")]
        [DefaultValue(LineStyle.Percent50)]
        [Description("Specifies the style for displaying tree lines of the current TreeList control.")]
        public LineStyle TreeLineStyle {
            get { return treeLineStyle; }
            set {
                if(treeLineStyle != value) {
                    treeLineStyle = value;
                    // While `IsIniting` is true the brush update is skipped, but `RefreshRowsInfo`
                    // still runs.
                    if(!IsIniting)
                        viewInfo.LineBrushChanged(treeLineStyle, ViewInfo.PaintAppearance.TreeLine);
                    RefreshRowsInfo();
                }
            }
        }
        [DevExpress.Utils.Serializing.XtraSerializableProperty]
        [DefaultValue(18)]
        [Description("Gets or sets the width of the level's indent space.")]
        [Category("Appearance")]
        public int TreeLevelWidth {
            get { return treeLevelWidth; }
            set {
                // The value is clamped before it is compared, so assigning 5 stores 12 and
                // assigning 50 stores 40; assigning 50 when the width is already 40 returns
                // without a layout pass.
                if(value < 12) value = 12;
                if(value > 40) value = 40;
                if(TreeLevelWidth == value) return;
                treeLevelWidth = value;
                // Marks the view info's `RC` for restore before `LayoutChanged` recalculates the
                // layout with the new indent.
                ViewInfo.RC.NeedsRestore = true;
                LayoutChanged();
            }
        }
        /// <summary>
        /// `ResetAppearance` and `ResetAppearancePrint` follow the component model's
        /// `Reset&lt;PropertyName&gt;` convention, which designers use to reset `Appearance` and
        /// `AppearancePrint` to their defaults.
        /// </summary>
        void ResetAppearance() { Appearance.Reset(); }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [Description("Provides access to the properties that control the appearance of the tree list's elements.")]
        public TreeListAppearanceCollection Appearance { get { return appearance; } }
        void ResetAppearancePrint() { AppearancePrint.Reset(); }
        [Description("Provides access to the properties that specify the appearances of the tree list's elements when the tree list is printed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Printing")]
        public TreeListPrintAppearanceCollection AppearancePrint { get { return printer.Appearance; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public ViewStyleHashtable Styles { get { return styles; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ViewStyleHashtable PrintStyles { get { return printer.Styles; } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StyleHashTable ViewStyles { get { return viewStyles; } }
        [Obsolete]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TreeListViewStylesInfo ViewStylesInfo { get { return viewStylesInfo; } }
        [Obsolete]
        public ViewStyle GetStyleByName(string name) {
            return GetStyleByNameCore(name);
        }
        /// <summary>
        /// Never returns null: an unknown style name yields a `ViewStyle` wrapping a new blank
        /// `AppearanceObject`.
        /// </summary>
        internal ViewStyle GetStyleByNameCore(string name) {
            AppearanceObject appearanceObject = Appearance.GetAppearance(name);
            if(appearanceObject == null)
                appearanceObject = new AppearanceObject();
            return new ViewStyleExAppearance(appearanceObject);
        }
        /// <summary>
        /// Does nothing while loading; otherwise it replaces the table's contents with one entry
        /// per default style name, where key and value are the same string.
        /// </summary>
        internal void FillViewStyles(Hashtable viewStyles) {
            if(IsLoading) return;
            viewStyles.Clear();
            for(int i = 0; i < AppearanceName.DefaultStyleNames.Length; i++)
                viewStyles.Add(AppearanceName.DefaultStyleNames[i], AppearanceName.DefaultStyleNames[i]);
        }
        /// <summary>
        /// The update lock is released in `finally`, so an exception from registering still ends
        /// the update; passing `true` re-initializes existing default styles as well as adding
        /// missing ones.
        /// </summary>
        public void RestoreDefaultStyles() {
            if(IsLoading) return;
            BeginUpdate();
            try {
                RegisterDefaultStyles(true);
            } finally {
                EndUpdate();
            }
        }
        /// <summary>
        /// With `refresh` false, existing styles are left as they are (`AddStyle` returns early)
        /// and only missing defaults are added; with `true`, `NeedsRestore` is set and every
        /// default is re-initialized.
        /// </summary>
        internal void RegisterDefaultStyles(bool refresh) {
            if(refresh)
                viewInfo.RC.NeedsRestore = true;
            for(int i = 0; i < AppearanceName.Defaults.Length; i++)
                AddStyle(AppearanceName.Defaults[i], refresh);
        }
        /// <summary>
        /// Marks each default style that exists in `styles` as internal; default names with no
        /// matching style are skipped.
        /// </summary>
        void CheckDefaultStylesLoaded() {
            for(int i = 0; i < AppearanceName.DefaultStyleNames.Length; i++) {
                ViewStyle style = styles[AppearanceName.DefaultStyleNames[i]];
                if(style != null)
                    style.SetStyleAsInternal();
            }
        }
        /// <summary>
        /// Converts the whole style table into `Appearance` first, then each column's `StyleName`
        /// into that column's cell appearance, all inside one update.
        /// </summary>
        protected virtual void ConvertStyles2Appearances() {
            BeginUpdate();
            try {
                AppearanceConverter.ConvertAppearances(styles, Appearance);
                foreach(TreeListColumn column in Columns)
                    ConvertAppearance(column.StyleName, column.AppearanceCell, true);
            } finally {
                EndUpdate();
            }
        }
        protected void ConvertAppearance(string styleName, AppearanceObject destinationAppearance, bool checkStyleOptions) {
            // A null or empty style name leaves the destination untouched; any other name that is
            // not found converts from a blank appearance, because `GetStyleByNameCore` never
            // returns null.
            if(styleName == null || styleName == string.Empty) return;
            AppearanceConverter.ConvertAppearance(GetStyleByNameCore(styleName), destinationAppearance);
        }
        /// <summary>
        /// Three cases: a missing name gets a new style and is initialized from `defaults`; an
        /// existing name is re-initialized only when `refresh` is true; otherwise the call returns
        /// without change.
        /// </summary>
        internal void AddStyle(StyleDefaults defaults, bool refresh) {
            ViewStyle style;
            string name = defaults.Name;
            if(Styles.Contains(name)) {
                if(!refresh) return;
                style = Styles[name];
            } else {
                style = Styles.Add(name, GetType().Name);
            }
            AppearanceName.InitStyle(defaults, style);
        }
        /// <summary>
        /// Flags both the `RC` restore and the summary footer rectangles for recalculation, so that
        /// `LayoutChanged` rebuilds them with the new style values.
        /// </summary>
        internal void OnViewStyleValueChanged(object val) {
            viewInfo.RC.NeedsRestore = true;
            viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
            FireChanged();
            LayoutChanged();
        }
        protected internal virtual void OnAppearancePrintChanged() {
            FireChanged();
        }
        internal XtraTreeListBlending Blending {
            get { return blending; }
            set { blending = value; }
        }
        /// <summary>
        /// Paint blending applies only at run time, and only when a blending object is attached and
        /// enabled.
        /// </summary>
        internal bool CanUpdatePaintAppearanceBlending {
            get { return !DesignMode && Blending != null && Blending.Enabled; }
        }
        [Browsable(false)]
        public BaseEdit ActiveEditor {
            get { return ((ContainerHelper)ContainerHelper).ActiveEditor; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual object EditingValue {
            get {
                if(ActiveEditor == null) return null;
                return ActiveEditor.EditValue;
            }
            set {
                if(ActiveEditor != null)
                    ActiveEditor.EditValue = value;
            }
        }
        /// <summary>
        /// `closingEditor` is a counter rather than a bool; it is nonzero for the whole of a
        /// `CloseEditor` call.
        /// </summary>
        protected internal bool IsClosingEditor { get { return closingEditor != 0; } }
        public virtual void CloseEditor() {
            // A nested call made while `CloseEditor` is already posting or hiding returns at once,
            // which prevents re-entry.
            if(Disposing || IsClosingEditor) return;
            closingEditor++;
            try {
                // The value is posted before the editor is hidden; the counter is decremented in
                // `finally` even if posting throws.
                PostEditor();
                HideEditor();
            } finally {
                closingEditor--;
            }
        }
        public virtual void HideEditor() {
            HideEditorCore(true);
        }
        /// <summary>
        /// `setFocus` is passed to `DeactivateEditor`; `HideEditor` passes true and the lost-focus
        /// handler passes false.
        /// </summary>
        protected virtual void HideEditorCore(bool setFocus) {
            if(ActiveEditor == null) return;
            ContainerHelper.DeactivateEditor(setFocus);
            UpdateRowIndicatorImage(FocusedRow);
            Handler.SetControlState(TreeListState.Regular);
            navigationHelper.UpdateButtons();
            RaiseHiddenEditor();
        }
        public virtual void PostEditor() {
            // Unmodified editors post nothing, and a failed validation returns with the value
            // unposted and the editor still active.
            if(ActiveEditor == null || !ActiveEditor.IsModified) return;
            object value = null;
            if(!((ContainerHelper)ContainerHelper).ValidateEditor(this)) return;
            try {
                // `Posting` is true only during the write and is reset in `finally`, whether the
                // write succeeds or fails.
                this.Data.DataHelper.Posting = true;
                value = EditingValue;
                // The last argument is true only for the first post on the focused node, because
                // `isFocusedNodeDataModified` is set right after; later posts on that node pass
                // false.
                this.Data.SetValue(FocusedNode.Id, FocusedColumn, value, !IsFocusedNodeDataModified);
                isFocusedNodeDataModified = true;
                UpdateFocusedNodeCellAndRaiseChanged(FocusedRow[FocusedColumn], FocusedColumn, value, true);
            } catch(Exception e) {
                if(!(e is EditorValueException))
                    e = new EditorValueException(e, e.Message);
                ((ContainerHelper)ContainerHelper).OnInvalidValueException(this, e, value);
            } finally {
                this.Data.DataHelper.Posting = false;
            }
        }
        public virtual void ShowEditor() {
            if(!CanShowEditor) return;
            // The focused column is scrolled into view before the cell is read from the focused
            // row, so the cell's bounds reflect the new scroll position.
            MakeColumnVisible(viewInfo.ColumnsInfo[FocusedColumn]);
            RowInfo row = FocusedRow;
            if(row != null) {
                CellInfo cell = row[FocusedColumn];
                if(cell != null)
                    ActivateEditor(cell);
            }
        }
        void ActivateEditor(CellInfo cell) {
            if(cell == null) return;
            // The editor bounds are the cell's value rectangle clipped to the rows area.
            Rectangle bounds = Rectangle.Intersect(cell.CellValueRect, viewInfo.ViewRects.Rows);
            if(bounds.Width <= 0 && bounds.Height != viewInfo.RowHeight) return;
            ViewInfo.UpdateRowCellPaintAppearance(cell);
            ViewInfo.UpdateRowCondition(cell.RowInfo);
            AppearanceObject appearance = new AppearanceObject();
            // Builds the editor appearance from the item, focused-cell, row and cell paint
            // appearances, in that order; horizontal alignment is then taken directly from the
            // cell's paint appearance.
            AppearanceHelper.Combine(appearance, new AppearanceObject[] { cell.Item.Appearance, ViewInfo.PaintAppearance.FocusedCell, ViewInfo.PaintAppearance.Row, cell.PaintAppearance });
            appearance.TextOptions.HAlignment = cell.PaintAppearance.HAlignment;
            // The editor is read-only if either the column or the repository item is read-only;
            // its start value and error icon text come from the cell's editor view info.
            UpdateEditorInfoArgs args = new UpdateEditorInfoArgs(cell.ColumnInfo.Column.ReadOnly || cell.Item.ReadOnly, bounds, appearance, cell.EditorViewInfo.EditValue, ElementsLookAndFeel, cell.EditorViewInfo.ErrorIconText);
            ContainerHelper.ActivateEditor(cell.Item, args);
            // Only after activation does the control switch to the editing state, update the row
            // indicator and navigator buttons, and raise the shown-editor event.
            Handler.SetControlState(TreeListState.Editing);
            UpdateRowIndicatorImage(cell.RowInfo);
            navigationHelper.UpdateButtons();
            RaiseShownEditor();
        }
        protected internal virtual void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e) {
            RaiseCellValueChanging(new CellValueChangedEventArgs(FocusedColumn, FocusedNode, e.NewValue));
        }
        /// <summary>
        /// Starts a row edit only on the first modification of the focused node, and only when the
        /// data is `UnboundData`.
        /// </summary>
        void BeginUnboundDataRowEdit() {
            if(!isFocusedNodeDataModified) {
                UnboundData unboundData = this.Data as UnboundData;
                if(unboundData != null)
                    unboundData.BeginDataRowEdit(FocusedRowIndex);
            }
        }
        protected internal virtual void OnActiveEditor_Modified(object sender, EventArgs e) {
            // This must run before the flag below is set, because `BeginUnboundDataRowEdit` checks
            // that flag to detect the first modification.
            BeginUnboundDataRowEdit();
            isFocusedNodeDataModified = true;
            UpdateRowIndicatorImage(FocusedRow);
        }
        protected internal virtual void OnActiveEditor_GotFocus(object sender, EventArgs e) {
            // While the container helper's `InternalFocusLock` is nonzero, editor focus changes
            // are ignored.
            if(((ContainerHelper)ContainerHelper).InternalFocusLock != 0) return;
            RefreshRowsInfo();
        }
        protected internal virtual void OnActiveEditor_LostFocus(object sender, EventArgs e) {
            // Returns without hiding when focus changes are locked or focus is still inside the
            // editor.
            if(((ContainerHelper)ContainerHelper).InternalFocusLock != 0 || (ActiveEditor != null && ActiveEditor.EditorContainsFocus)) return;
            if(OptionsBehavior.CloseEditorOnLostFocus) {
                // Posts only when the tree list itself has lost focus and the editor was modified;
                // a `HideException` thrown during the post returns early, leaving the editor open.
                if(!HasFocus && ActiveEditor.IsModified) {
                    try {
                        ((ContainerHelper)ContainerHelper).BeginAllowHideException();
                        PostEditor();
                    } catch(HideException) {
                        return;
                    } finally {
                        ((ContainerHelper)ContainerHelper).EndAllowHideException();
                    }
                }
                // Passes false, so hiding the editor here does not move focus back to the tree
                // list.
                HideEditorCore(false);
            }
            // With multi-select on, only the row info is refreshed; otherwise the focused node is
            // updated.
            if(OptionsSelection.MultiSelect) {
                RefreshRowsInfo();
                return;
            }
            UpdateFocusedNode();
        }
        protected override void OnValidating(CancelEventArgs e) {
            try {
                ((ContainerHelper)ContainerHelper).BeginAllowHideException();
                // Returning here also skips `base.OnValidating`, so no `Validating` event is
                // raised while an editor close is in progress.
                if(IsClosingEditor) return;
                // A failed validation cancels focus leaving; a successful one closes the editor. A
                // `HideException` from either path also cancels.
                if(!((ContainerHelper)ContainerHelper).ValidateEditor(this)) {
                    e.Cancel = true;
                } else {
                    CloseEditor();
                    e.Cancel = false;
                }
            } catch(HideException) {
                e.Cancel = true;
            } finally {
                ((ContainerHelper)ContainerHelper).EndAllowHideException();
            }
            base.OnValidating(e);
        }
        /// <summary>
        /// The indicator area is invalidated only when the image index actually changes.
        /// </summary>
        void UpdateRowIndicatorImage(RowInfo ri) {
            if(ri == null) return;
            int imageIndex = ViewInfo.GetRowIndicatorImageIndex(ri);
            if(ri.IndicatorInfo.ImageIndex != imageIndex) {
                ri.IndicatorInfo.ImageIndex = imageIndex;
                Invalidate(ri.IndicatorInfo.Bounds);
            }
        }
        /// <summary>
        /// Starts from the column's editor, or the default repository item for the column type, and
        /// lets the event handler replace it through the `ref` argument.
        /// </summary>
        internal RepositoryItem InternalGetCustomNodeCellEdit(TreeListColumn column, TreeListNode node) {
            RepositoryItem item = GetColumnEdit(column);
            RaiseGetCustomNodeCellEdit(new GetCustomNodeCellEditEventArgs(column, node, item), ref item);
            return item;
        }
        protected virtual RepositoryItem GetColumnEdit(TreeListColumn column) {
            if(column.ColumnEdit != null) return column.ColumnEdit;
            return ((ContainerHelper)ContainerHelper).DefaultRepository.GetRepositoryItem(column.ColumnType);
        }
        internal AppearanceObject InternalGetCustomNodeCellStyle(TreeListColumn column, TreeListNode node, AppearanceObject appearance) {
            return RaiseGetCustomNodeCellStyle(new GetCustomNodeCellStyleEventArgs(column, node, appearance));
        }
        public virtual object GetDataRecordByNode(TreeListNode node) {
            // Returns null for a null node, a node owned by another tree list, or any exception
            // thrown by `GetDataRow`.
            if(node == null || node.TreeList != this) return null;
            try {
                return this.Data.GetDataRow(node.Id);
            } catch {
            }
            return null;
        }
        public virtual void RefreshDataSource() {
            if(CurrencyManager != null)
                CurrencyManager.Refresh();
            OnReset();
            // The flag is set after `OnReset`, so the next `ReloadNodes` that loses the focused
            // node skips its own `CurrencyManager.Refresh`; `ReloadNodes` then clears the flag.
            refreshFired = true;
        }
        public virtual void ForceInitialize() {
            OnLoaded();
        }
        public virtual void CancelCurrentEdit() {
            // Cancelling also clears column errors; ending an edit keeps them.
            EndEdit(true);
            ClearColumnErrors();
        }
        public virtual void EndCurrentEdit() {
            EndEdit(false);
        }
        /// <summary>
        /// Does nothing when there is no editable object; otherwise it commits or cancels, then
        /// relayouts.
        /// </summary>
        protected virtual void EndEdit(bool cancel) {
            IEditableObject editableObject = GetEditableObject();
            if(editableObject == null) return;
            if(cancel)
                editableObject.CancelEdit();
            else
                editableObject.EndEdit();
            LayoutChanged();
        }
        protected virtual IEditableObject GetEditableObject() {
            // In unbound mode the object is looked up by the focused node's ID, or -1 when no node
            // is focused.
            if(IsUnboundMode)
                return this.Data.GetEditableObject(FocusedNode == null ? -1 : FocusedNode.Id);
            // In bound mode a position of -1, or a current item that is not an `IEditableObject`,
            // yields null.
            if(CurrencyManager == null || CurrencyManager.Position == -1) return null;
            return CurrencyManager.Current as IEditableObject;
        }
        protected internal virtual void OnSetValue(TreeListNode node, object columnID, object val) {
            bool isFocused = node == FocusedNode;
            // The row edit flag passed to `SetValue` can be true only for the focused node and
            // only before its first modification.
            this.Data.SetValue(node.Id, columnID, val, isFocused && !IsFocusedNodeDataModified);
            // For a node other than the focused one, filtering is re-run and the current edit is
            // committed; no cell is refreshed.
            if(!isFocused) {
                PerformFilteringNodes();
                EndCurrentEdit();
                return;
            }
            TreeListColumn column = this.Data.DataHelper.GetTreeListColumnByID(columnID);
            // For the focused node, the cell is refreshed only if the column exists, is visible
            // and the focused row has view info; no `CellValueChanged` event is raised on this
            // path.
            if(column == null || column.VisibleIndex == -1 || FocusedRow == null) return;
            UpdateFocusedNodeCellAndRaiseChanged(FocusedRow[column], column, val, false);
        }
        void UpdateFocusedNodeCellAndRaiseChanged(CellInfo cell, TreeListColumn column, object value, bool raiseEvent) {
            if(cell == null) return;
            ViewInfo.UpdateCell(cell, column, FocusedNode);
            Invalidate(cell.Bounds);
            // While a `CellValueChanged` handler runs, further calls still update and repaint the
            // cell but raise no nested event.
            if(raiseEvent && !lockRaiseCellValueChangedEvent) {
                lockRaiseCellValueChangedEvent = true;
                try {
                    RaiseCellValueChanged(new CellValueChangedEventArgs(column, FocusedNode, value));
                } finally {
                    lockRaiseCellValueChangedEvent = false;
                }
            }
        }
        protected internal DataColumnInfo GetDataColumnInfo(string columnName) {
            if(this.Data == null) return null;
            return this.Data.GetDataColumnInfo(columnName);
        }
        internal bool IsValidColumnName(string columnName) {
            return GetDataColumnInfo(columnName) != null;
        }
        void UpdateDataSourceOnChangeDataSource() {
            // Content is rebuilt only once the control is initialized; in design mode the data
            // columns are repopulated. Columns are auto-created only when there are none, loading
            // is over and `AutoPopulateColumns` is set.
            UpdateDataSource(IsInitialized);
            if(DesignMode && this.Data != null)
                this.Data.PopulateColumns();
            if(!IsLoading && Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns)
                PopulateColumns();
        }
        protected virtual void UpdateDataSource(bool updateContent) {
            // The lock counter prevents re-entry; the currency manager is fetched before
            // `CastDataSource` because `CreateData` chooses the data type from it.
            if(lockUpdateDataSource != 0) return;
            lockUpdateDataSource++;
            try {
                CurrencyManager = GetCurrencyManager();
                CastDataSource();
                if(updateContent)
                    DoDataSourceChanged();
            } finally {
                lockUpdateDataSource--;
            }
        }
        protected virtual CurrencyManager GetCurrencyManager() {
            // Returns null without a data source or binding context, and also when the binding
            // manager is not a `CurrencyManager`.
            if(DataSource == null || BindingContext == null) return null;
            return BindingContext[DataSource, DataMember] as CurrencyManager;
        }
        void CastDataSource() {
            BeginUpdate();
            try {
                // The update is released with `CancelUpdate` rather than `EndUpdate`.
                this.Data = CreateDataCore();
            } finally {
                CancelUpdate();
            }
        }
        TreeListData CreateDataCore() {
            // `Columns_Changed` is detached while the data object is created and re-attached in
            // `finally`, so column collection changes made during creation do not reach that
            // handler.
            Columns.CollectionChanged -= new CollectionChangeEventHandler(Columns_Changed);
            try {
                return CreateData();
            } finally {
                Columns.CollectionChanged += new CollectionChangeEventHandler(Columns_Changed);
            }
        }
        protected internal bool IsVirtualMode { get { return this.Data is TreeListVirtualData; } }
        protected virtual TreeListData CreateData() {
            TreeListDataHelper dataHelper = new TreeListDataHelper(this);
            // Order of choice: a `DataView` list gives `DataViewData`; any other currency-managed
            // list gives `ListData`; a data source without a currency manager gives virtual data;
            // no data source gives unbound data.
            if(CurrencyManager != null) {
                if(CurrencyManager.List is System.Data.DataView)
                    return new DataViewData(dataHelper, CurrencyManager.List as System.Data.DataView);
                return new ListData(dataHelper, CurrencyManager.List);
            }
            if(DataSource != null)
                return new TreeListVirtualData(dataHelper, VirtualDataHelper);
            return new UnboundData(dataHelper);
        }
        protected virtual void LoadDataColumns() {
            VisibleColumns.Clear();
            Columns.Clear();
            SortedColumns.Clear();
            // `index` counts only columns that were actually created. For example, if data columns
            // A, B and C exist and A cannot be populated, B gets index 0 and C gets index 1.
            int index = 0;
            for(int i = 0; i < this.Data.Columns.Count; i++) {
                DataColumnInfo columnInfo = this.Data.Columns[i];
                if(this.Data.CanPopulate(columnInfo)) {
                    TreeListColumn column = CreateColumn(columnInfo);
                    if(column != null) {
                        column.visibleIndex = index;
                        column.absoluteIndex = index++;
                        // Only the first populated column is widened, by the first-column indent, to
                        // leave room for the tree lines and buttons.
                        if(column.visibleIndex == 0) {
                            column.SetVisibleWidth(column.VisibleWidth + viewInfo.FirstColumnIndent);
                            column.width = column.VisibleWidth;
                        }
                    }
                }
            }
            NormalizeVisibleColumnIndices();
            RefreshColumnHandles();
        }
        protected internal virtual void OnDataListChanged(object sender, ListChangedEventArgs e) {
            // The summary footer is flagged for recalculation even when node reloading is locked.
            viewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
            if(lockReloadNodes != 0) return;
            if(lockListChanged != 0) {
                // While list changes are locked, every change type other than `ItemDeleted` is
                // dropped. A deletion is still handled when `deletingNodeID` is -1 and differs
                // from the notified index.
                if(e.ListChangedType == ListChangedType.ItemDeleted && deletingNodeID == -1 && deletingNodeID != e.NewIndex)
                    OnItemDeleted(e.NewIndex);
                return;
            }
            switch(e.ListChangedType) {
                case ListChangedType.Reset:
                    OnReset();
                    break;
                case ListChangedType.ItemAdded:
                    OnItemAdded(e.NewIndex);
                    break;
                case ListChangedType.ItemDeleted:
                    OnItemDeleted(e.NewIndex);
                    break;
                case ListChangedType.ItemMoved:
                    OnItemMoved(e.OldIndex, e.NewIndex);
                    break;
                case ListChangedType.ItemChanged:
                    OnItemChanged(e.NewIndex);
                    break;
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                    OnPropertyDescriptorChanged();
                    break;
            }
        }
        protected virtual void DoDataSourceChanged() {
            BeginUpdate();
            try {
                ClearInternalSettings();
                // Nodes and column errors are cleared before the nodes are loaded and sorted, all
                // inside one update.
                Nodes.Clear();
                ClearColumnErrors();
                LoadNodes();
                DoSort(Nodes, true);
            } finally {
                EndUpdate();
            }
            // When rows exist and loading is over, the view info is computed if it is invalid, and
            // then the node whose ID equals `Position` is focused at its first cell.
            if(RowCount > 0 && !IsLoading) {
                if(!ViewInfo.IsValid)
                    ViewInfo.CalcViewInfo();
                FocusedNode = FindNodeByID(Position);
                FocusedCellIndex = 0;
                CheckIncreaseVisibleRows();
            }
        }
        protected virtual void OnReset() {
            BeginUpdate();
            try {
                // Unlike `DoDataSourceChanged`, this reloads nodes through `ReloadNodes`, which
                // keeps saved node data and focus, and then refreshes the column data info.
                ClearInternalSettings(false);
                ReloadNodes();
                RefreshColumnsDataInfo();
            } finally {
                EndUpdate();
            }
            if(RowCount > 0)
                FocusedCellIndex = 0;
        }
        void ReloadNodes() {
            if(lockReloadNodes != 0) return;
            // Node data, the focused cell index and the focused node ID are captured before the
            // old nodes are cleared, then restored onto the newly loaded nodes.
            Hashtable nodesData = SaveNodesData();
            int cellIndex = FocusedCellIndex;
            int focusedId = FocusedNode == null ? -1 : FocusedNode.Id;
            NullTopVisibleNode();
            BeginUpdate();
            try {
                Nodes.Clear();
                if(this.Data != null) {
                    LoadNodes();
                    RestoreNodesData(nodesData);
                    DoSort(Nodes, true);
                }
            } finally {
                EndUpdate();
            }
            // The field is assigned directly, bypassing the `FocusedCellIndex` setter, and the
            // focused row index is reset before focus is re-established.
            focusedCellIndex = cellIndex;
            SetFocusedRowIndexCore(-1);
            // Focus is restored by ID when that ID is still in range. For example, a focused ID of
            // 7 after reloading 5 nodes fails the check, so the currency manager may be refreshed
            // and focus moves to the last visible node.
            if(focusedId < AllNodesCount && focusedId != -1) {
                TreeListNode node = FindNodeByID(focusedId);
                SetFocusedNode(node);
                SetFocusedNodeCore(node);
                // The new node object for `currentSetFocus` is looked up by ID, because the nodes
                // it referred to were discarded by `Nodes.Clear`.
                if(currentSetFocus != null)
                    SetCurrentSetFocusCore(FindNodeByID(currentSetFocus.Id));
                Selection.Set(FocusedNode);
                Position = focusedId;
            } else {
                if(CurrencyManager != null && !refreshFired)
                    CurrencyManager.Refresh();
                MoveLastVisible();
            }
            refreshFired = false;
        }
        protected virtual void OnItemAdded(int index) {
            // A null parent value or one equal to `RootValue` adds the node at top level;
            // otherwise its parent is found by key.
            object parentValue = this.Data.GetValue(index, ParentFieldName);
            ResetNodesCounters();
            if(FindNodeByID(index) == null) {
                TreeListNode parentNode = null;
                if(parentValue != null && !parentValue.Equals(RootValue))
                    parentNode = FindNodeByKeyID(parentValue);
                TreeListNode node = InternalCreateNode(index, parentNode);
                // Called here with the new index and +1; `DeleteNodesGroup` makes the matching
                // call with -1.
                SynchronizeNodesID(index, 1);
                if(OptionsBehavior.AutoFocusNewNode)
                    FocusedNode = node;
            }
            // If any node already names the new row's key value as its parent, the whole tree
            // is rebuilt, because rows loaded earlier may need to be reparented under the new
            // item.
            object keyValue = this.Data.GetValue(index, KeyFieldName);
            if(keyValue != null && FindNodeByParentID(keyValue) != null)
                ReloadNodes();
        }
        protected internal virtual void OnItemDeleted(int index) {
            // Children are deleted along with their parent unless `AutoChangeParent` is set.
            DeleteNode(index, null, !OptionsBehavior.AutoChangeParent);
        }
        void DeleteNodesGroup(int id, TreeListNode sourceNode, bool deleteChildren) {
            ArrayList nodes = new ArrayList();
            // A source node without clones is the only node to delete; otherwise all nodes with
            // that ID are collected.
            if(sourceNode != null && !sourceNode.HasClones) {
                nodes.Add(sourceNode);
            } else {
                TreeListOperationAddNodeById operation = new TreeListOperationAddNodeById(id);
                NodesIterator.DoOperation(operation);
                nodes = (ArrayList)operation.Nodes;
            }
            // When a source node is given and clones share its ID, only that node is deleted; the
            // data record is kept and IDs are not renumbered.
            if(sourceNode != null && nodes.Count > 1) {
                DeleteNodeCore(sourceNode, deleteChildren);
                return;
            }
            if(sourceNode != null)
                RemoveNodeDataRecord(sourceNode);
            SynchronizeNodesID(id, -1);
            while(nodes.Count > 0) {
                DeleteNodeCore((TreeListNode)nodes[0], deleteChildren);
                nodes.RemoveAt(0);
            }
        }
        protected virtual void OnItemMoved(int oldIndex, int newIndex) {
            // Only moves into or out of the list are handled: from -1 counts as an add, to -1
            // counts as a delete, and a move between two real indexes is ignored.
            if(oldIndex == newIndex) return;
            if(oldIndex == -1) {
                OnItemAdded(newIndex);
                return;
            }
            if(newIndex == -1)
                OnItemDeleted(oldIndex);
        }
        protected virtual void OnItemChanged(int index) {
            // Changes raised during an unbound load are ignored. `node` may be null here, in which
            // case only the footer and row refresh apply.
            if(IsUnboundLoad) return;
            TreeListNode node = FindNodeByID(index);
            RemoveNodeHeight(node);
            CheckParentIDChanging(node);
            if(!IsLockUpdate)
                viewInfo.CalcSummaryFooterInfo();
            if(OptionsView.ShowSummaryFooter)
                Invalidate(viewInfo.ViewRects.Footer);
            // Only the changed node's sibling collection is re-sorted.
            if(node != null)
                DoSort(node.owner, true);
            RefreshRowsInfo();
        }
        void CheckParentIDChanging(TreeListNode node) {
            // Runs only when both the key and parent field names match data columns, and only for
            // a non-null node.
            if(!IsValidColumnName(KeyFieldName) || !IsValidColumnName(ParentFieldName)) return;
            if(node == null) return;
            object parentValue = node[ParentFieldName];
            object keyValue = node.ParentNode == null ? RootValue : node.ParentNode[KeyFieldName];
            // Compares the node's parent field with its parent's key, or with `RootValue` at top
            // level. If that link still holds, the first child's parent field is compared with the
            // node's key. For example, a parent field of 5 under a parent whose key is 3 counts as
            // changed and triggers a full reload.
            bool changed = !ObjectsAreEqual(parentValue, keyValue);
            if(!changed && node.HasChildren && node.Nodes.Count > 0) {
                parentValue = node.Nodes[0][ParentFieldName];
                keyValue = node[KeyFieldName];
                changed = !ObjectsAreEqual(parentValue, keyValue);
            }
            if(changed)
                ReloadNodes();
        }
        bool ObjectsAreEqual(object obj1, object obj2) {
            // Two nulls are equal; otherwise the first object's `Equals` decides.
            if(obj1 == null) return obj2 == null;
            return obj1.Equals(obj2);
        }
        protected virtual void OnPropertyDescriptorChanged() {
            RefreshColumnsDataInfo();
        }
        void RefreshColumnsDataInfo() {
            // Repopulates the data columns, then refreshes the column handles and the
            // customization form to match.
            this.Data.PopulateColumns();
            RefreshColumnHandles();
            RefreshCustomizationForm();
        }
    }
}
