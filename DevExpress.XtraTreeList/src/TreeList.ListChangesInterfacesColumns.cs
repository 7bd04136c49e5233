/*
 * Keeps the tree's nodes and columns in step with a bound data list, and implements the printing,
 * layout, navigator and tooltip interfaces. List-change callbacks find nodes by record index with
 * FindNodeByID and adjust them one at a time. When a key/parent link no longer matches the tree,
 * they fall back to ReloadNodes, which clears and rebuilds every node and then puts back saved
 * node data and focus. Column operations share each column's visibleWidth, visibleIndex and
 * columnHandle fields. They wrap their changes in BeginUpdate with EndUpdate or CancelUpdate, and
 * finish with RestoreColumnWidths or FitColumns. The interface members mostly pass calls on to the
 * printer, navigationHelper and handler objects.
 */
namespace DevExpress.XtraTreeList {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.ComponentModel.Design;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Drawing;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors.Container;
    using DevExpress.XtraTreeList.Localization;
    using DevExpress.XtraTreeList.Data;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.Nodes.Operations;
    using DevExpress.XtraTreeList.ViewInfo;
    using DevExpress.XtraTreeList.Drawing;
    using DevExpress.XtraTreeList.Handler;
    using DevExpress.XtraTreeList.Printing;
    using DevExpress.XtraTreeList.Filtering;
    using DevExpress.XtraTreeList.Editors;
    using DevExpress.XtraTreeList.Frames;
    using DevExpress.Utils;
    using DevExpress.Utils.Serializing;
    using DevExpress.Utils.Serializing.Helpers;
    using DevExpress.XtraEditors.Serializing;

    public partial class TreeList : EditorContainer, IPrintable, IBasePrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient {
        /// <summary>
        /// Handles one changed record. The parent link is checked first, because a changed link may
        /// rebuild the whole tree. Summary footer values are then recalculated, but the footer is
        /// repainted only when it is shown. The node's own sibling collection (owner) is re-sorted,
        /// since the edited value may change its place. A null node (no match for the index) skips
        /// the sort but still refreshes rows.
        /// </summary>
        protected virtual void OnItemChanged(int index) {
            TreeListNode curNode = FindNodeByID(index);
            CheckParentIDChanging(curNode);
            viewInfo.CalcSummaryFooterInfo();
            if(IsSetOption(ViewOptionsFlags.ShowSummaryFooter))
                Invalidate(viewInfo.ViewRects.Footer);
            if(curNode != null)
                DoSort(curNode.owner);
            RefreshRowsInfo();
        }

        /// <summary>
        /// Detects a hierarchy change. The node's parent field is compared with the actual parent's
        /// key, or with RootValue for a top-level node. If those match and the node has children,
        /// the first child's parent field is compared with the node's key. This catches a changed
        /// key. Only the first child is compared. Example: a node sits under a parent with key 5
        /// but its parent field now reads 7, so the values differ and the tree is reloaded.
        /// </summary>
        void CheckParentIDChanging(TreeListNode node) {
            // Without valid key and parent field names there is no hierarchy to check.
            if(!IsValidColumnName(KeyFieldName) || 
               !IsValidColumnName(ParentFieldName)) return;

            if(node == null)return;
            object parent = node[ParentFieldName];
            object realParent = node.ParentNode == null ? RootValue : node.ParentNode[KeyFieldName];
            bool needReload = !_objectsAreEqual(parent, realParent);
            if(!needReload && node.HasChildren && node.Nodes.Count > 0) {
                parent = node.Nodes[0][ParentFieldName];
                realParent = node[KeyFieldName];
                needReload = !_objectsAreEqual(parent, realParent);
            }
            if(needReload)
                ReloadNodes();
        }
        /// <summary>
        /// Null-safe equality: two nulls are equal, and otherwise obj1.Equals decides. Values of
        /// different boxed types, such as Int32 5 and Int64 5, compare unequal and would force a
        /// reload.
        /// </summary>
        bool _objectsAreEqual(object obj1, object obj2) {
            if(obj1 == null) return obj2 == null;
            return obj1.Equals(obj2);
        }
        /// <summary>
        /// Data schema changed. Data columns are repopulated before the handles are remapped,
        /// because RefreshColumnHandles looks field names up in Data.Columns.
        /// </summary>
        protected virtual void OnPropertyDescriptorChanged() {
            this.Data.PopulateColumns();
            RefreshColumnHandles();
            RefreshCustomizationForm();
        }
        /// <summary>
        /// Handles an inserted record. The cached rowCount and allNodesCount are set to -1. A node
        /// is created only when none exists yet for this index. Its parent is found by key, and
        /// nodes from this index on have their IDs shifted by +1. If an existing node names the new
        /// record's key as its parent, for example an orphan that now has a parent, the whole tree
        /// is reloaded.
        /// </summary>
        protected virtual void OnItemAdded(int index) {
            object parentID = this.Data.GetValue(index, ParentFieldName);
            rowCount = allNodesCount = -1;
            if(FindNodeByID(index) == null) {
                TreeListNode parent = null;
                // A null parent ID or one equal to RootValue leaves parent null, so the node is
                // created at top level.
                if(parentID != null && !parentID.Equals(RootValue))
                    parent = FindNodeByKeyID(parentID);
                InternalCreateNode(index, parent);
                SynchronizeNodesID(index, 1);
            }
            object keyID = this.Data.GetValue(index, KeyFieldName);
            if(keyID != null) {
                TreeListNode parent = FindNodeByParentID(keyID);
                if(parent != null)
                    ReloadNodes();
            }
        }
        protected internal virtual void OnItemDeleted(int index) {
            // The third argument is true exactly when the AutoChangeParent behavior option is off.
            DeleteNode(index, null, !IsSetOption(BehaviorOptionsFlags.AutoChangeParent));
        }
        /// <summary>
        /// Collects every node with the given id through an iterator operation. When a source node
        /// is given and several nodes share the id, only that node is deleted, and no IDs are
        /// shifted or records removed. Otherwise the source node's data record is removed, IDs
        /// after the position shift by -1, and each collected node is deleted.
        /// </summary>
        void DeleteNodesGroup(int id, TreeListNode sourceNode, bool deleteChildren) {
            TreeListOperationAddNodeById opAddNode = new TreeListOperationAddNodeById(id);
            NodesIterator.DoOperation(opAddNode);
            if(sourceNode != null && opAddNode.Nodes.Count > 1) {
                DeleteNodeCore(sourceNode, deleteChildren);
                return;
            }
            if(sourceNode != null)
                RemoveNodeDataRecord(sourceNode);

            // IDs are shifted before the collected nodes are deleted, so the loop below works on
            // the nodes already gathered rather than on a fresh lookup.
            SynchronizeNodesID(id, -1);
            // Each pass deletes the front entry and removes it from the list, so the loop ends
            // when the list is empty.
            while(opAddNode.Nodes.Count > 0) {
                DeleteNodeCore(opAddNode.Nodes[0] as TreeListNode, deleteChildren);
                opAddNode.Nodes.RemoveAt(0);
            }
        }
        /// <summary>
        /// A move from -1 is treated as an addition and a move to -1 as a deletion. A move between
        /// two valid indices returns without changing any node.
        /// </summary>
        protected virtual void OnItemMoved(int oldIndex, int newIndex) {
            if(oldIndex == newIndex) return;
            if(oldIndex == -1) {
                OnItemAdded(newIndex);
                return;
            }
            if(newIndex == -1) {
                OnItemDeleted(oldIndex);
                return;
            }
        }
        /// <summary>
        /// Rebuilds the whole node tree unless lockReloadNodes is nonzero. Node data, such as
        /// selection, and the focused cell and row are saved before Nodes.Clear. The rebuild runs
        /// between BeginUpdate and EndUpdate. EndUpdate sits in finally, so a failure during
        /// loading still releases the update lock.
        /// </summary>
        void ReloadNodes() {
            if(lockReloadNodes != 0) return;
            Hashtable nodeSelTable = SaveNodesData();
            int saveCellIndex = FocusedCellIndex;
            int saveRowIndex = FocusedRowIndex;
            BeginUpdate();
            try {
                Nodes.Clear();
                // With no Data the tree stays empty after the clear, and no loading, column
                // fitting or sorting takes place.
                if(Data != null) {
                    LoadNodes();
                    RestoreNodesData(nodeSelTable);
                    FitColumns();
                    DoSort(this.Nodes);
                }
            }
            finally {
                EndUpdate();
            }
            // The focus fields are written directly rather than through their setters. The row and
            // node are cleared so that the branch below assigns focus from scratch.
            focusedCellIndex = saveCellIndex;
            focusedRowIndex = -1;
            focusedNode = null;
            // If the saved row is still in range, the node at the current Position is focused and
            // selected. Otherwise the data source is refreshed and the last visible row is
            // focused. Example: saved row 10 with only 8 visible nodes takes the else branch.
            if(saveRowIndex < VisibleNodesCount) {
                SetFocusedNode(FindNodeByID(Position));
                Selection.Set(FocusedNode);
            }
            else {
                RefreshDataSource();
                MoveLastVisible();
            }
        }
        /// <summary>
        /// Nesting counter. Each Begin must be matched by CancelLockListChanged, which only
        /// decrements it and triggers nothing.
        /// </summary>
        protected internal virtual void BeginLockListChanged() {
            lockListChanged++;
        }
        protected internal virtual void CancelLockListChanged() {
            lockListChanged--;
        }
        /// <summary>
        /// Keeps the focused node in line with the currency manager's Position, which is matched
        /// against node IDs. If the node about to lose focus is the one being deleted, the method
        /// returns before handler.OnPositionChanged is called.
        /// </summary>
        protected virtual void CurrencyManager_PositionChanged(object sender, EventArgs e) {
            int currId = FocusedNode == null ? -1 : FocusedNode.Id;
            if(currId != Position) {
                if(FocusedNode != null && FocusedNode.Id == deletingNodeID) return;
                TreeListNode focus = FindNodeByID(Position);
                FocusedNode = focus;
            }
            handler.OnPositionChanged();
        }
        protected virtual void CurrencyManager_ItemChanged(object sender, ItemChangedEventArgs e) {
            // Only a reset reported by Data triggers a full UpdateDataSource(true). Other
            // item-change notifications are ignored here.
            if(this.Data.CurrencyManagerWasReset(sender as CurrencyManager, e))
                UpdateDataSource(true);
        }
        /// <summary>
        /// Does nothing unless the focused node's data was modified. The edit is cancelled and the
        /// flag cleared before rows are refreshed.
        /// </summary>
        protected internal virtual void RejectCurrentChanges() {
            if(!isFocusedNodeDataModified) return;
            CancelCurrentEdit();
            isFocusedNodeDataModified = false;
            RefreshRowsInfo();
        }
        void RefreshColumnHandles() {
            // A column's handle is its field's position in Data.Columns, so handles must be
            // remapped whenever the data columns change.
            foreach(TreeListColumn column in this.Columns)
                column.columnHandle = this.Data.Columns.IndexOf(column.FieldName);
        }
        
        /// <summary>
        /// Returns null when the field is a service column and PopulateServiceColumns is off, or
        /// when Columns.Add returns null. A read-only data column gets the ReadOnly option, and the
        /// column's format is adjusted to the data type.
        /// </summary>
        protected TreeListColumn CreateColumn(DataColumnInfo info) {
            if(!IsSetOption(BehaviorOptionsFlags.PopulateServiceColumns) && InServiceColumns(info.ColumnName))
                return null;
            TreeListColumn column = this.Columns.Add(info);
            if(column == null) return null;
            if(info.ReadOnly)
                column.Options |= ColumnOptions.ReadOnly;
            (column.Format as TreeListColumn.ColumnFormatInfo).ApplyColumnType(info.Type);
            return column;
        }
        public object InternalGetService(Type service) {
            // Requests for DataView get the data list cast with as, which yields null when the
            // list is not a DataView. All other types go to GetService.
            if(service != null && service.Equals(typeof(DataView)))
                return this.Data.DataList as DataView;
            return GetService(service);
        }

        #region IBasePrintable implementation
        void IBasePrintable.Initialize(IPrintingSystem ps, ILink link) {
            // The printer receives viewInfo as well as the printing system and link. The
            // IPrintable members below likewise forward to the printer.
            printer.Initialize(ps, link, viewInfo);
        }
        void IBasePrintable.CreateArea(string areaName, IBrickGraphics graph) {
            printer.CreateArea(areaName, graph);
        }
        #endregion
        #region IPrintable implementation
        void IPrintable.AcceptChanges() {
            printer.AcceptChanges();
        }
        void IPrintable.RejectChanges() {
            printer.RejectChanges();
        }
        void IPrintable.ShowHelp() {
            printer.ShowHelp();
        }
        bool IPrintable.SupportsHelp() {
            return printer.SupportsHelp();
        }
        bool IPrintable.HasPropertyEditor() {
            return printer.HasPropertyEditor();
        }
        System.Windows.Forms.UserControl IPrintable.PropertyEditorControl {
            get { return printer.PropertyEditorControl; }
        }
        #endregion
        internal DevExpress.XtraTreeList.ViewInfo.CellInfo PrintingCell {
            // Write-only; it sets the cell the painter reports as being drawn.
            set { painter.drawnCell = value; }
        }

        #region IXtraSerializable implementation
        void IXtraSerializable.OnStartDeserializing() {
            // Deserialization is wrapped in BeginInit/EndInit, so restored properties are applied
            // inside an initialization block. The serializing hooks need no work.
            BeginInit();
        }
        void IXtraSerializable.OnEndDeserializing() {
            EndInit();
        }
        void IXtraSerializable.OnStartSerializing() { }
        void IXtraSerializable.OnEndSerializing() { }

        /// <summary>
        /// The public save/restore pairs differ only in serializer and target. Files and streams
        /// use XmlXtraSerializer, and registry paths use RegistryXtraSerializer.
        /// </summary>
        public virtual void SaveLayoutToXml(string xmlFile) {
            SaveLayoutCore(new XmlXtraSerializer(), xmlFile);
        }
        public virtual void RestoreLayoutFromXml(string xmlFile) {
            RestoreLayoutCore(new XmlXtraSerializer(), xmlFile);
        }
        public virtual void SaveLayoutToRegistry(string path) {
            SaveLayoutCore(new RegistryXtraSerializer(), path);
        }
        public virtual void RestoreLayoutFromRegistry(string path) {
            RestoreLayoutCore(new RegistryXtraSerializer(), path);
        }
        public virtual void SaveLayoutToStream(System.IO.Stream stream) {
            SaveLayoutCore(new XmlXtraSerializer(), stream);
        }
        public virtual void RestoreLayoutFromStream(System.IO.Stream stream) {
            RestoreLayoutCore(new XmlXtraSerializer(), stream);
        }
        protected virtual void SaveLayoutCore(XtraSerializer serializer, object path) {
            // The target may be a Stream or any other object, whose ToString() is used as the
            // path. The root name is the runtime type name, so a layout saved from a derived class
            // is stored under the derived class's name.
            System.IO.Stream stream = path as System.IO.Stream;
            if(stream != null)
                serializer.SerializeObject(this, stream, GetType().Name);
            else serializer.SerializeObject(this, path.ToString(), GetType().Name);
        }
        protected virtual void RestoreLayoutCore(XtraSerializer serializer, object path) {
            System.IO.Stream stream = path as System.IO.Stream;
            if(stream != null)
                serializer.DeserializeObject(this, stream, GetType().Name);
            else serializer.DeserializeObject(this, path.ToString(), GetType().Name);
            // Columns are refitted and the layout recalculated after loading, because restored
            // widths and visibility need to be applied to the view.
            FitColumns();
            LayoutChanged();
        }
        #endregion
        #region INavigatableControl implementation
        void INavigatableControl.AddNavigator(INavigatorOwner owner) {
            navigationHelper.AddNavigator(owner);
        }
        void INavigatableControl.RemoveNavigator(INavigatorOwner owner) {
            navigationHelper.RemoveNavigator(owner);
        }
        int INavigatableControl.RecordCount {
            // The navigator counts only visible nodes, and its position is the focused visible
            // row.
            get { return VisibleNodesCount; }
        }
        int INavigatableControl.Position {
            get { return FocusedRowIndex; }
        }
        /// <summary>
        /// Page actions compare against the number of visible rows. Example: 20 records, 10 visible
        /// rows and focus on row 5 give NextPage = 5 + 10 &lt; 19, which is enabled, and PrevPage =
        /// 5 - 10 &gt; -1, which is disabled. Any type not listed returns false.
        /// </summary>
        bool INavigatableControl.IsActionEnabled(NavigatorButtonType type) {
            switch(type) {
                case NavigatorButtonType.First:
                case NavigatorButtonType.Prev:
                    return FocusedRowIndex > 0;
                case NavigatorButtonType.Last:
                case NavigatorButtonType.Next:
                    return FocusedRowIndex < ((INavigatableControl)this).RecordCount - 1;
                case NavigatorButtonType.NextPage:
                    return ((INavigatableControl)this).Position + viewInfo.VisibleRowCount < ((INavigatableControl)this).RecordCount - 1;
                case NavigatorButtonType.PrevPage:
                    return ((INavigatableControl)this).Position - viewInfo.VisibleRowCount > -1;
                case NavigatorButtonType.Append:
                    return this.Data.CanAdd;
                case NavigatorButtonType.Remove:
                    return FocusedNode != null && this.Data.CanRemove(FocusedNode);
                case NavigatorButtonType.Edit:
                    return CanShowEditor;
                case NavigatorButtonType.EndEdit:
                case NavigatorButtonType.CancelEdit:
                    return ActiveEditor != null;
            }
            return false;
        }
        void INavigatableControl.DoAction(NavigatorButtonType type) {
            switch(type) {
                case NavigatorButtonType.First:
                    FocusedRowIndex = 0;
                    break;
                case NavigatorButtonType.Last:
                    FocusedRowIndex = ((INavigatableControl)this).RecordCount - 1;
                    break;
                case NavigatorButtonType.Next:
                    // Row moves go through the FocusedRowIndex setter. Page moves shift by
                    // viewInfo.VisibleRowCount rows.
                    FocusedRowIndex += 1;
                    break;
                case NavigatorButtonType.Prev:
                    FocusedRowIndex -= 1;
                    break;
                case NavigatorButtonType.PrevPage:
                    FocusedRowIndex -= viewInfo.VisibleRowCount;
                    break;
                case NavigatorButtonType.NextPage:
                    FocusedRowIndex += viewInfo.VisibleRowCount;
                    break;
                case NavigatorButtonType.Append:
                    // The new node is appended under the focused node only while Shift is held.
                    // Otherwise the parent id passed is -1.
                    AppendNode(null, AppendParent == null ? -1 : AppendParent.Id);
                    break;
                case NavigatorButtonType.Remove:
                    DeleteNode(FocusedNode);
                    break;
                case NavigatorButtonType.CancelEdit:
                    HideEditor();
                    break;
                case NavigatorButtonType.EndEdit:
                    CloseEditor();
                    break;
                case NavigatorButtonType.Edit:
                    ShowEditor();
                    break;
            }
        }
        TreeListNode AppendParent {
            get {
                // Reads the live keyboard state when called, so the result depends on Shift at the
                // moment the Append action runs.
                if((Control.ModifierKeys & Keys.Shift) == 0)
                    return null;
                return FocusedNode;
            }
        }
        #endregion
        #region IToolTipControlClient implementation
        bool IToolTipControlClient.ShowToolTips {
            get { return IsSetOption(BehaviorOptionsFlags.ShowToolTips); }
        }
        ToolTipControlInfo IToolTipControlClient.GetObjectInfo(Point point) {
            return handler.GetObjectTipInfo(point);
        }
        #endregion
       
        #region old members
        #region Columns
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeListColumn FocusedColumn {
            // Indexes VisibleColumns by the focused cell index.
            get { return VisibleColumns[focusedCellIndex]; }
            set {
                // The setter ignores the current column, null, columns without the CanFocused
                // option, columns of another tree and hidden columns (VisibleIndex -1). The editor
                // is closed before the focus moves.
                if(FocusedColumn == value) return;
                if(value == null) return;
                if(!value.IsOption(ColumnOptions.CanFocused)) return;
                if(value.TreeList != this) return;
                if(value.VisibleIndex == -1) return;
                CloseEditor();
                FocusedCellIndex = value.VisibleIndex;
            }
        }
        [Browsable(false)]
        public int VisibleColumnCount { get { return VisibleColumns.Count; } }
        #endregion
        #region Validation
		[Browsable(false)]
        public virtual bool HasColumnErrors { get { return ErrorInfo.HasErrors; } }
		protected virtual ErrorInfo ErrorInfo { get { return errorInfo; } }
        /// <summary>
        /// For the focused node, or a null node, the overload that also checks ErrorInfo is used.
        /// Other nodes ask the data source directly. A null column asks for the row-level error
        /// text.
        /// </summary>
        protected internal virtual string GetColumnError(TreeListColumn column, TreeListNode node) {
            if(node == FocusedNode || node == null)
                return GetColumnError(column);
            if(column == null)
                return Data.GetErrorText(node.Id);
            return Data.GetColumnErrorText(node.Id, column.ColumnHandle);
        }
        /// <summary>
        /// Errors set through SetColumnError take precedence over data-source errors, and an empty
        /// string falls through to the data source. Returns null when no node is focused.
        /// </summary>
        public virtual string GetColumnError(TreeListColumn column) {
            if(FocusedNode == null) return null;
            string columnError = ErrorInfo[column];
            if(columnError != null && columnError.Length > 0) return columnError;
            if(column == null)
                return Data.GetErrorText(FocusedNode.Id);
            return Data.GetColumnErrorText(FocusedNode.Id, column.ColumnHandle);
        }
        /// <summary>
        /// Errors are kept only for the focused node. The call is ignored when there is none.
        /// </summary>
        public virtual void SetColumnError(TreeListColumn column, string errorText) {
            if(FocusedNode == null) return;
            ErrorInfo[column] = errorText;
        }
        public virtual void ClearColumnErrors() {
			ErrorInfo.ClearErrors();
        }
        protected virtual void OnErrorInfo_Changed(object sender, EventArgs e) {
            RefreshRowsInfo();
        }
        #endregion
        #region Column resizing, customaization
        /// <summary>
        /// Loads data columns and fits them. RestoreColumnWidths and EndUpdate sit in finally, so
        /// they run even if loading throws. Focus moves to the first cell except during
        /// initialization.
        /// </summary>
        public virtual void PopulateColumns() {
            BeginUpdate();
            try {
                LoadDataColumns();
                FitColumns();
            }
            finally {
                RestoreColumnWidths();
                EndUpdate();
            }
            if(!IsIniting)
                FocusedCellIndex = 0;
        }
        public virtual void BestFitColumns() { BestFitColumns(false); }
        /// <summary>
        /// Gives each visible column its best width and sums them, starting from the indicator
        /// width. Auto width forces scaling. When the minimum widths exceed the client width,
        /// CheckMinColumnWidthes shows the horizontal scrollbar and no scaling happens. Example:
        /// client 500, indicator 20, best widths 100 and 150 give a total of 270, so 230 is passed
        /// to ResizeColumns.
        /// </summary>
        public virtual void BestFitColumns(bool applyAutoWidth) {
            if(VisibleColumns.Count == 0) return;
            int totalWidth = viewInfo.ViewRects.IndicatorWidth;
            foreach(TreeListColumn column in VisibleColumns) {
                column.visibleWidth = CalcColumnBestWidth(column);
                totalWidth += column.visibleWidth;
            }
            BeginUpdate();
            try {
                if(IsAutoWidth) applyAutoWidth = true;
                if(!CheckMinColumnWidthes()) {
                    if(applyAutoWidth) {
                        ArrayList columnWidthes = this.CreateColumnWidthesList(0);
                        int widthForScale = this.ClientWidth - totalWidth;
                        ResizeColumns(0, widthForScale, columnWidthes);
                        this.RestoreColumnsVisibleWidthes(0, columnWidthes);
                    }
                }
            }
            finally {
                RestoreColumnWidths();
                viewInfo.CalcColumnTotalWidth();
                viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
                EndUpdate();
            }
        }
        /// <summary>
        /// Any existing form is destroyed first, so only one customization form is open at a time.
        /// The form's Disposed event raises the hide notification, and the form is owned by the
        /// parent form when one is found.
        /// </summary>
        public virtual void ColumnCustomization() {
            DestroyCustomization();
            customizationForm = new TreeListCustomizationForm(this, handler);
            customizationForm.Disposed += new EventHandler(RaiseHideCustomizationForm);
            Form f = FindForm();
            if(f != null)
                f.AddOwnedForm(CustomizationForm);
            CustomizationForm.ShowCustomization(new Point(-1, -1));
            RaiseShowCustomizationForm();
        }
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("You should use the 'ColumnCustomization' method instead of 'CreateCustomization'")]
        public virtual void CreateCustomization() { ColumnCustomization(); }
        
        /// <summary>
        /// Ownership is removed before Dispose. Dispose raises Disposed, which fires the hide
        /// notification wired up in ColumnCustomization.
        /// </summary>
        public  virtual void DestroyCustomization() {
            if(customizationForm != null) {
                Form f = FindForm();
                if(f != null)
                    f.RemoveOwnedForm(CustomizationForm);
                customizationForm.Dispose();
                customizationForm = null;
            }
        }
        /// <summary>
        /// Linear search over all columns, including hidden ones. Returns null when no handle
        /// matches.
        /// </summary>
        public TreeListColumn GetColumnByColumnHandle(int columnHandle) {
            foreach(TreeListColumn column in this.Columns) {
                if(column.ColumnHandle == columnHandle)
                    return column;
            }
            return null;
        }
        public TreeListColumn GetColumnByVisibleIndex(int visibleIndex) {
            return VisibleColumns[visibleIndex];
        }
        /// <summary>
        /// While sorting is not locked the SortedColumns list is used. While it is locked, sorted
        /// columns are counted in collection order instead. Example: columns A (none), B
        /// (ascending), C (descending) give sortIndex 1 = C. Returns null when the index is out of
        /// range.
        /// </summary>
        public TreeListColumn GetSortColumn(int sortIndex) {
            if(lockSort == 0) return SortedColumns[sortIndex];
            int index = 0;
            foreach(TreeListColumn column in this.Columns) {
                if(column.SortOrder != SortOrder.None) {
                    if(sortIndex == index)
                        return column;
                    index++;
                }
            }
            return null;
        }

        #region Xtra support
        /// <summary>
        /// Used during layout restore. With no stored column items every column is cleared.
        /// Otherwise stored items are matched by name to existing columns, and unmatched existing
        /// columns are disposed.
        /// </summary>
        protected virtual void XtraClearColumns(XtraItemEventArgs e) {
            if(e.Item.ChildProperties == null || e.Item.ChildProperties.Count==0) {
                Columns.Clear();
                return;
            }
            ArrayList columnsItems = new ArrayList();
            object item;
            foreach(XtraPropertyInfo p in e.Item.ChildProperties) {
                item = XtraFindColumnsItem(new XtraItemEventArgs(this, Columns, p));
                if(item != null) 
                    columnsItems.Add(item);
            }
            TreeListColumn column; 
            // Walks from the last index down, so removing a disposed column from Columns would not
            // shift columns not yet visited.
            for(int i = Columns.Count - 1; i >= 0; i--) {
                column = Columns[i];
                if(!columnsItems.Contains(column)) {
                    column.Dispose();
                }
            }
        }

        /// <summary>
        /// Called for stored items that matched no existing column. It adds a fresh column for the
        /// serializer to fill.
        /// </summary>
        protected virtual object XtraCreateColumnsItem(XtraItemEventArgs e) {
            TreeListColumn res = this.Columns.Add();
            return res;
        }
        /// <summary>
        /// Matches on the stored "Name" property. A missing or empty name returns null, so a new
        /// column is created instead.
        /// </summary>
        protected virtual object XtraFindColumnsItem(XtraItemEventArgs e) {
            if(e.Item.ChildProperties == null) return null;
            string columnName = null;
            XtraPropertyInfo pi = e.Item.ChildProperties["Name"];
            if(pi != null && pi.Value != null) 
                columnName = pi.Value.ToString();
            if(columnName == null || columnName == string.Empty) return null;
            return Columns[columnName];
        }
        #endregion
        #endregion
        #endregion
        #region Internals - new
        internal void SetColumnHandle(TreeListColumn column) {
            column.SetColumnHandle(Data.GetColumnHandleByFieldName(column.FieldName));
        }
        void RefreshCustomizationForm() {
            if(CustomizationForm != null)
                CustomizationForm.FillListBox();
        }
        protected internal virtual int CalcColumnBestWidth(TreeListColumn column) {
            // Runs an iterator operation over the nodes, so the cost grows with the number of
            // nodes.
            TreeListOperationColumnBestWidth op = new TreeListOperationColumnBestWidth(this, column);
            nodesIterator.DoOperation(op);
            return op.BestWidth;
        }
        /// <summary>
        /// Only the first visible column carries FirstColumnIndent. All others get 0.
        /// </summary>
        protected internal virtual int GetColumnIndent(TreeListColumn column) {
            int retVal = 0;
            if(column.VisibleIndex == 0)
                retVal += viewInfo.FirstColumnIndent;
            return retVal;
        }
        /// <summary>
        /// Minimum width is 20 plus the indent. Example: with an indent of 16 the first visible
        /// column needs 36, and any other column needs 20.
        /// </summary>
        protected internal virtual int GetColumnMinWidth(TreeListColumn column) {
            int indent = 20;
            int res = indent + GetColumnIndent(column);
            return res;
        }
        internal int GetColumnAbsoluteIndex(TreeListColumn column) { return Columns.IndexOf(column); }
        protected internal bool IsValidColumnHandle(int columnHandle) {
            return Data.IsValidColumnHandle(columnHandle);
        }
        /// <summary>
        /// The first visible column carries FirstColumnIndent as extra width, so it is handed over
        /// when that position changes. A column moved to 0 gains the indent and the column now at 1
        /// loses it. Moving a column away from 0 removes the indent from it and adds it to the new
        /// first column. Hiding or showing (-1) refits the columns.
        /// </summary>
        internal void ColumnMoved(int visibleIndexTo, int visibleIndexFrom, TreeListColumn focusCol) {
            int firstColumnIndent = viewInfo.FirstColumnIndent;
            BeginUpdate();
            if(visibleIndexTo == 0) {
                if(VisibleColumns.Count > 0) {
                    TreeListColumn column = VisibleColumns[0];
                    column.visibleWidth += firstColumnIndent;
                    if(VisibleColumns.Count > 1) {
                        column = VisibleColumns[1];
                        column.visibleWidth -= firstColumnIndent;
                    }
                }
                RestoreColumnWidths();
            }
            else if(visibleIndexFrom == 0) {
                if(visibleIndexTo > -1 && visibleIndexTo < VisibleColumns.Count) {
                    TreeListColumn column = VisibleColumns[visibleIndexTo];
                    column.visibleWidth -= firstColumnIndent;
                }
                if(VisibleColumns.Count > 0) {
                    TreeListColumn column = VisibleColumns[0];
                    column.visibleWidth += firstColumnIndent;
                }
                RestoreColumnWidths();
            }
            if(visibleIndexTo == -1 || visibleIndexFrom == -1)
                FitColumns();
            CancelUpdate();
            // The old index is whatever FocusedColumn resolves to before focusedCellIndex is
            // overwritten, and both are passed to the event.
            int newFocusColumnIndex = VisibleColumns.IndexOf(focusCol);
            int oldFocusColumnIndex = VisibleColumns.IndexOf(FocusedColumn);
            focusedCellIndex = newFocusColumnIndex;
            RaiseFocusedColumnChanged(newFocusColumnIndex, oldFocusColumnIndex);
        }
        /// <summary>
        /// Every column is reset to -1, then the visible ones are numbered in VisibleColumns order,
        /// so hidden columns always end up at -1.
        /// </summary>
        internal void RefreshVisibleColumnsIndexes() {
            TreeListColumn column;
            for(int i = 0; i < Columns.Count; i++) {
                column = this.Columns[i];
                column.visibleIndex = -1;
            }
            for(int i = 0; i < VisibleColumns.Count; i++) {
                column = VisibleColumns[i];
                column.visibleIndex = i;
            }
        }
        /// <summary>
        /// Rebuilds VisibleColumns from the non-negative indices, sorts them, and renumbers them
        /// 0..n-1. Example: indices 5, -3, 2 become 2→0, 5→1, and -3→-1.
        /// </summary>
        protected internal virtual void NormalizeVisibleColumnIndices() {
            VisibleColumns.Clear();
            foreach(TreeListColumn column in this.Columns) {
                if(column.VisibleIndex < 0)
                    column.visibleIndex = -1;
                else
                    VisibleColumns.Add(column);
            }

            VisibleColumns.Sort(new VisibleColumnIndexComparer());
            for(int i = 0; i < VisibleColumnCount; i++) {
                VisibleColumns[i].visibleIndex = i;
            }
        }
        internal ArrayList CreateColumnWidthesList(int indexFrom) {
            // Returns null when indexFrom is beyond the last visible column. ResizeColumns checks
            // for this.
            if(indexFrom >= VisibleColumns.Count) return null;
            ArrayList columnWidthes = new ArrayList();
            for(int i = indexFrom; i < VisibleColumns.Count; i++)
                columnWidthes.Add(new ColumnWidthInfo(VisibleColumns[i]));
            return columnWidthes;
        }
        /// <summary>
        /// lockScrollUpdate is raised for the duration. The early return for non-auto-width still
        /// runs the finally block. In auto-width mode the gap between the client width and the
        /// total column width is spread over all columns, and a negative gap shrinks them.
        /// </summary>
        internal void FitColumns() {
            BeginUpdate();
            lockScrollUpdate++;
            try {
                RestoreColumnsVisibleWidthes();
                if(!IsAutoWidth) return;
                if(!CheckMinColumnWidthes()) {
                    viewInfo.CalcColumnTotalWidth();
                    int widthForScale = this.ClientWidth - viewInfo.ViewRects.ColumnTotalWidth;
                    this.ResizeColumns(0, widthForScale);
                }
            }
            finally {
                viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
                lockScrollUpdate--;
                CancelUpdate();
            }
        }
        /// <summary>
        /// Sums the minimum widths of all visible columns. If they plus the indicator don't fit,
        /// the horizontal scrollbar is shown with that sum as its range and the widths are
        /// minimized. Example: client 300, indicator 20, minimum sum 320 gives 300 - 320 - 20 =
        /// -40, so the method returns true.
        /// </summary>
        bool CheckMinColumnWidthes() {// return true if hScroll is visible
            bool result = false;
            int widthForScale = GetMinColumnsWidthRight(0);
            int visibleWidthForScale = ClientWidth - widthForScale - viewInfo.ViewRects.IndicatorWidth;
            if(visibleWidthForScale < 0) {
                scrollInfo.HScroll.Visible = true;
                scrollInfo.HScrollRange = widthForScale;
                scrollInfo.HScroll.LargeChange = ClientWidth;
                MinimizeVisibleWidthes();
                result = true;
            }
            return result;
        }
        /// <summary>
        /// In auto-width mode the last column is excluded, and nothing is resized while the
        /// horizontal scrollbar is visible. The change is clamped so the column stays at MinWidth
        /// or wider. Growth is capped so columns to the right keep their minimums, and those
        /// columns then absorb -byUnits. Example: width 80, MinWidth 20, byUnits -70 is clamped to
        /// -60, leaving a width of 20.
        /// </summary>
        internal void ResizeColumnViaMouse(int index, int byUnits, int maxPossibleWidth) {
            if(byUnits == 0) return;
            if(index < 0 || index > VisibleColumns.Count - (IsAutoWidth ? 2 : 1)) return;
            TreeListColumn column = VisibleColumns[index];
            if(IsAutoWidth && scrollInfo.HScrollVisible) return;
            BeginUpdate();
            try {
                if(column.VisibleWidth + byUnits < column.MinWidth)
                    byUnits = column.MinWidth - column.VisibleWidth;
                if(IsAutoWidth) {
                    if(byUnits > 0) {
                        int minRightWidths = GetMinColumnsWidthRight(index + 1);
                        byUnits = Math.Min(byUnits, maxPossibleWidth - minRightWidths);
                    }
                }
                column.visibleWidth = column.VisibleWidth + byUnits;
                if(IsAutoWidth) {
                    ResizeColumns(index + 1, -byUnits);
                }
                RestoreColumnWidths();
            }
            finally {
                viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
                EndUpdate();
            }
        }
        /// <summary>
        /// Takes a snapshot of widths from fromIndex, spreads byUnits over it, and writes the
        /// results back. It does nothing when fromIndex is past the visible columns.
        /// </summary>
        protected void ResizeColumns(int fromIndex, int byUnits) {
            ArrayList columnWidthes = this.CreateColumnWidthesList(fromIndex);
            if(columnWidthes == null) return;
            ResizeColumns(fromIndex, byUnits, columnWidthes);
            this.RestoreColumnsVisibleWidthes(fromIndex, columnWidthes);
        }
        #endregion
    }
}
