using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList : DevExpress.XtraEditors.Container.EditorContainer, DevExpress.XtraPrinting.IPrintable, DevExpress.XtraPrinting.IBasePrintable,
        DevExpress.Utils.Serializing.IXtraSerializable, DevExpress.XtraEditors.INavigatableControl, DevExpress.Utils.IToolTipControlClient,
        DevExpress.Utils.IAppearanceOwner, DevExpress.LookAndFeel.ISupportLookAndFeel, DevExpress.Utils.Menu.IDXManagerPopupMenu,
        DevExpress.Accessibility.IAccessibleGrid, DevExpress.Utils.Serializing.IXtraSerializableLayout
    {
        /// <summary>
        /// Occurs when the control's content is scrolled horizontally.
        /// </summary>
        [Description("Fires when the control's content is scrolled horizontally."), Category("Property Changed")]
        public event EventHandler LeftCoordChanged
        {
            add { this.Events.AddHandler(leftCoordChanged, value); }
            remove { this.Events.RemoveHandler(leftCoordChanged, value); }
        }

        /// <summary>
        /// Occurs when the control's content is scrolled vertically.
        /// </summary>
        [Category("Property Changed"), Description("Fires when the control's content is scrolled vertically.")]
        public event EventHandler TopVisibleNodeIndexChanged
        {
            add { this.Events.AddHandler(topVisibleNodeIndexChanged, value); }
            remove { this.Events.RemoveHandler(topVisibleNodeIndexChanged, value); }
        }

        /// <summary>
        /// Occurs when a different paint helper is assigned to the TreeList control.
        /// </summary>
        [Description("Fires when a different paint helper is assigned to the TreeList control."), Category("Property Changed")]
        public event EventHandler DefaultPaintHelperChanged
        {
            add { this.Events.AddHandler(defaultPaintHelperChanged, value); }
            remove { this.Events.RemoveHandler(defaultPaintHelperChanged, value); }
        }

        /// <summary>
        /// Occurs when an end user starts to edit a cell value.
        /// </summary>
        [Category("Property Changed"), Description("Fires when an end user starts to edit a cell value.")]
        public event CellValueChangedEventHandler CellValueChanging
        {
            add { this.Events.AddHandler(cellValueChanging, value); }
            remove { this.Events.RemoveHandler(cellValueChanging, value); }
        }

        /// <summary>
        /// Occurs immediately after a cell editor is closed if a cell's value has been modified.
        /// </summary>
        [Category("Property Changed"), Description("Fires immediately after a cell editor is closed if a cell's value has been modified.")]
        public event CellValueChangedEventHandler CellValueChanged
        {
            add { this.Events.AddHandler(cellValueChanged, value); }
            remove { this.Events.RemoveHandler(cellValueChanged, value); }
        }

        /// <summary>
        /// Occurs before the TreeList is switched to edit mode.
        /// </summary>
        [Description("Fires before the TreeList is switched to edit mode."), Category("Editor")]
        public event System.ComponentModel.CancelEventHandler ShowingEditor
        {
            add { this.Events.AddHandler(showingEditor, value); }
            remove { this.Events.RemoveHandler(showingEditor, value); }
        }

        /// <summary>
        /// Occurs when the tree list control reloads all nodes.
        /// </summary>
        [Category("Appearance"), Description("Fires when the tree list control reloads all nodes.")]
        public event EventHandler NodesReloaded
        {
            add { this.Events.AddHandler(nodesReloaded, value); }
            remove { this.Events.RemoveHandler(nodesReloaded, value); }
        }

        /// <summary>
        /// Occurs  before a sorting operation is started.
        /// </summary>
        [Category("Sorting"), Description("Fires  before a sorting operation is started.")]
        public event System.EventHandler StartSorting
        {
            add { this.Events.AddHandler(startSorting, value); }
            remove { this.Events.RemoveHandler(startSorting, value); }
        }

        /// <summary>
        /// Occurs after a sorting operation has finished. 
        /// </summary>
        [Description("Fires after a sorting operation has finished. "), Category("Sorting")]
        public event System.EventHandler EndSorting
        {
            add { this.Events.AddHandler(endSorting, value); }
            remove { this.Events.RemoveHandler(endSorting, value); }
        }

        /// <summary>
        /// Occurs after a tree list's layout has been changed.
        /// </summary>
        [Description("Fires after a tree list's layout has been changed."), Category("Layout")]
        public event EventHandler LayoutUpdated
        {
            add { this.Events.AddHandler(layoutUpdated, value); }
            remove { this.Events.RemoveHandler(layoutUpdated, value); }
        }

        /// <summary>
        /// Occurs after a layout the version of which doesn't match the current layout version used has 
        /// been loaded from storage (a stream, xml file or system registry).
        /// </summary>
        [Category("Layout"), Description("Occurs after a layout the version of which doesn't match the current layout version used has been loaded from storage (a stream, xml file or system registry).")]
        public event DevExpress.Utils.LayoutUpgadeEventHandler LayoutUpgrade
        {
            add { this.Events.AddHandler(layoutUpgrade, value); }
            remove { this.Events.RemoveHandler(layoutUpgrade, value); }
        }

        /// <summary>
        /// Occurs before a layout is restored from storage (a stream, xml file or the system registry).
        /// </summary>
        [Description("Occurs before a layout is restored from storage (a stream, xml file or the system registry)."), Category("Layout")]
        public event DevExpress.Utils.LayoutAllowEventHandler BeforeLoadLayout
        {
            add { this.Events.AddHandler(beforeLoadLayout, value); }
            remove { this.Events.RemoveHandler(beforeLoadLayout, value); }
        }

        /// <summary>
        /// Enables the processed node's cell values to be initialized.
        /// </summary>
        [Description("Enables the processed node's cell values to be initialized.")]
        public event VirtualTreeGetChildNodesEventHandler VirtualTreeGetChildNodes
        {
            add { this.Events.AddHandler(virtualTreeGetChildNodes, value); }
            remove { this.Events.RemoveHandler(virtualTreeGetChildNodes, value); }
        }

        /// <summary>
        /// Enables to create and initialize the child nodes of the processed node.
        /// </summary>
        [Description("Enables to create and initialize the child nodes of the processed node.")]
        public event VirtualTreeGetCellValueEventHandler VirtualTreeGetCellValue
        {
            add { this.Events.AddHandler(virtualTreeGetCellValue, value); }
            remove { this.Events.RemoveHandler(virtualTreeGetCellValue, value); }
        }

        /// <summary>
        /// Enables you to hide particular nodes.
        /// </summary>
        [Description("Enables you to hide particular nodes.")]
        public event FilterNodeEventHandler FilterNode
        {
            add { this.Events.AddHandler(filterNode, value); }
            remove { this.Events.RemoveHandler(filterNode, value); }
        }

        Point contextMenuPoint = DevExpress.XtraTreeList.Dragging.DragWindow.InvisiblePoint;

        bool visible = true;

        #region Event's Handlers
        /// <summary>
        /// The static constructor runs once per process. It creates one key object per event. Each
        /// key is only an identity token for the Events handler list, so every key must be a
        /// distinct instance: two events sharing a key would share their handlers.
        /// </summary>
        static TreeList()
        {
            cellValueChanging = new object();
            cellValueChanged = new object();
            columnChanged = new object();
            getStateImage = new object();
            getSelectImage = new object();
            getPreviewText = new object();
            getPrintPreviewText = new object();
            getPrintCustomSummaryValue = new object();
            getCustomSummaryValue = new object();
            customNodeCellEdit = new object();
            nodeCellStyle = new object();
            getNodeDisplayValue = new object();
            beforeExpand = new object();
            beforeCollapse = new object();
            beforeDragNode = new object();
            beforeFocusNode = new object();
            afterExpand = new object();
            afterCollapse = new object();
            afterDragNode = new object();
            afterFocusNode = new object();
            calcNodeHeight = new object();
            calcNodeDragImageIndex = new object();
            nodeChanged = new object();
            focusedNodeChanged = new object();
            focusedColumnChanged = new object();
            columnWidthChanged = new object();
            compareNodeValues = new object();
            validatingEditor = new object();
            validateNode = new object();
            invalidValueException = new object();
            invalidNodeException = new object();
            selectionChanged = new object();
            stateChanged = new object();
            dragCancelNode = new object();
            showCustomizationForm = new object();
            hideCustomizationForm = new object();
            columnButtonClick = new object();
            shownEditor = new object();
            hiddenEditor = new object();
            customDrawNodeIndicator = new object();
            customDrawNodeImages = new object();
            customDrawColumnHeader = new object();
            customDrawNodePreview = new object();
            customDrawNodeButton = new object();
            customDrawNodeCell = new object();
            customDrawFooter = new object();
            customDrawRowFooter = new object();
            customDrawFooterCell = new object();
            customDrawRowFooterCell = new object();
            customDrawEmptyArea = new object();
            customDrawNodeIndent = new object();
            treelistMenuItemClick = new object();
            showTreeListMenu = new object();
            leftCoordChanged = new object();
            topVisibleNodeIndexChanged = new object();
            stateImageClick = new object();
            selectImageClick = new object();
            defaultPaintHelperChanged = new object();
            showingEditor = new object();
            nodesReloaded = new object();
            createCustomNode = new object();
            startSorting = new object();
            endSorting = new object();
            layoutUpdated = new object();
            layoutUpgrade = new object();
            beforeLoadLayout = new object();
            virtualTreeGetChildNodes = new object();
            virtualTreeGetCellValue = new object();
            filterNode = new object();
			#region E9079
			// The license check runs once for the type, here in the static constructor. A trial
			// license or a missing one shows the products dialog once for all instances.
			DevExpress.Utils.About.DXLicense license = System.ComponentModel.LicenseManager.Validate(typeof(TreeList), null) as DevExpress.Utils.About.DXLicense;
			if(license == null || license.LicType == DevExpress.Utils.About.DXLicenseType.Trial)
				DevExpress.Utils.About.AboutProductsEx.ShowStatic();
            #endregion
        }

        /// <summary>
        /// Initializes a new instance of the DevExpress.XtraTreeList.TreeList class.
        /// </summary>
        public TreeList()
        {
			#region E9079
			// Each instance validates its runtime type again, so a derived control is checked
			// under its own type.
			System.ComponentModel.LicenseManager.Validate(this.GetType(), null);
            #endregion
            // The construction order matters. Appearance and look-and-feel must exist before the
            // painter, view info and handler are created, because those helpers are built from the
            // control's visual state.
            appearance = new TreeListAppearanceCollection(this);
            appearance.Changed += new EventHandler(OnAppearanceChanged);
            
            lookAndFeel = new DevExpress.LookAndFeel.Helpers.ControlUserLookAndFeel(this);
            lookAndFeel.StyleChanged += new EventHandler(OnLookAndFeel_StyleChanged);

            elementsLookAndFeel = new DevExpress.LookAndFeel.Helpers.EmbeddedLookAndFeel();
            // The embedded look-and-feel is synchronized right after it is created. The scroll
            // bars below take it as their parent look-and-feel.
            UpdateElementsLookAndFeel();

            painter = CreatePainterCore();
            viewInfo = CreateViewInfo();
            handler = CreateHandler();
            printer = CreatePrinter();

            customizationForm = null;

            navigationHelper = new DevExpress.XtraEditors.NavigatableControlHelper();

            scrollInfo = new DevExpress.XtraTreeList.Scrolling.ScrollInfo(this);
            // Vertical and horizontal scrolling are driven by these ValueChanged handlers. They
            // are detached again in Dispose.
            scrollInfo.VScroll.ValueChanged += new EventHandler(OnVScroll);
            scrollInfo.HScroll.ValueChanged += new EventHandler(OnHScroll);
            scrollInfo.VScroll.LookAndFeel.ParentLookAndFeel = this.ElementsLookAndFeel;
            scrollInfo.HScroll.LookAndFeel.ParentLookAndFeel = this.ElementsLookAndFeel;
            // The scroll bars are added as child controls, so WinForms lays them out and disposes
            // them with the tree list.
            this.Controls.AddRange(new Control[] { scrollInfo.VScroll, scrollInfo.HScroll });

            horzScrollVisibility = ScrollVisibility.Auto;
            vertScrollVisibility = ScrollVisibility.Auto;

            nodes = new DevExpress.XtraTreeList.Nodes.TreeListNodes(this);

            // Columns are created before the data layer, because CreateDataCore and the comparer
            // below may read the column set.
            columns = CreateColumns();
            columns.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(Columns_Changed);
            
            dataSource = null;
            dataMember = string.Empty;
            currencyManager = null;
            data = CreateDataCore();

            // Visible and sorted columns are kept in separate lists. The comparer holds a
            // reference to the SortedColumns list itself, so that list must not be replaced later
            // without also rebuilding nodesComparer.
            VisibleColumns = new DevExpress.XtraTreeList.ViewInfo.VisibleColumnsList();
            SortedColumns = new DevExpress.XtraTreeList.ViewInfo.VisibleColumnsList();
            nodesComparer = new NodesComparer(this, SortedColumns);
            
            nodesIterator = CreateNodesIterator();

            selection = new TreeListMultiSelection(this);

            errorInfo = new DevExpress.Utils.ErrorInfo();
            errorInfo.Changed += new EventHandler(OnErrorInfo_Changed);

            cloneInfoList = new CloneInfoCollection();

            // An unbound tree treats a parent-field value of 0 as the root. This matches
            // DefaultValue(0) on RootValue.
            rootValue = 0;

            // A value of -1 means no node is currently being deleted.
            deletingNodeID = -1;

            pressedColumn = sizedColumn = null;
            pressedNode = null;

            currentSetFocus = null;

            this.columnsImageList = this.selectImageList = this.stateImageList = null;
            // Each lock counter starts at zero, which means unlocked. Positive values suppress the
            // matching update, sort or reload while nested operations are in progress.
            this.lockUpdate = this.lockScrollUpdate = this.lockSort = this.lockListChanged =
                this.lockUpdateDataSource = this.lockUnbound = this.lockReloadNodes = this.lockDelete =
                this.lockRefresh = this.lockDeserializing = this.lockExpandCollapse = 0;
            this.keyFieldName = defKeyFieldName;
            this.parentFieldName = defParentFieldName;
            this.imageIndexFieldName = defImageIndexFieldName;
            this.previewFieldName = string.Empty;
            this.borderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.showButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
            this.autoHeights = new System.Collections.Hashtable();
            this.optionsView = CreateOptionsView();
            this.optionsView.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsViewChanged);
            this.optionsBehavior = CreateOptionsBehavior();            
            this.optionsBehavior.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsBehaviorChanged);
            this.optionsPrint = CreateOptionsPrint();
            this.optionsPrint.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsPrintChanged);
            this.optionsSelection = CreateOptionsSelection();
            this.optionsSelection.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsSelectionChanged);
            this.optionsMenu = CreateOptionsMenu();

            // Internal settings are cleared before the size fields below are assigned, so those
            // explicit values are not overwritten.
            ClearInternalSettings();  
            // A value of -1 for the row height, the column panel row height and the indicator
            // width means the size is calculated automatically rather than fixed.
            this.rowHeight = -1;
            this.columnPanelRowHeight = -1;
            this.previewLineCount = 1;
            this.customizationRowCount = 7;
            this.indicatorWidth = -1;
            rowAsFooterCount = 0;
            // The drag-expand delay is in milliseconds. For example, 1000 means a node under the
            // dragged item expands after one second of hovering.
            this.dragExpandDelay = 1000;
            this.horzScrollStep = 3;
            this.treeLevelWidth = 18;
            this.treeLineStyle = LineStyle.Percent50;
            viewStyles = new StyleHashTable(this);
            viewStylesInfo = CreateViewStylesInfo();
            this.bestFitVisibleOnly = false;
            this.treeListDisposing = false;
            this.mouseIn = false;
            this.blending = null;
            this.styles = new DevExpress.Utils.ViewStyleHashtable();
            this.styles.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(this.OnStyleCollectionChanged);
            styles.IsNeedSerializeStyle += new DevExpress.Utils.CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
            this.customizationFormBounds = Rectangle.Empty;
            this.layoutVersion = string.Empty;
            // Drop support follows the DragNodes behavior option at creation time.
            this.AllowDrop = this.OptionsBehavior.DragNodes;

            this.incrementalText = "";

            formatConditionsCore = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatConditionCollection(this);
            this.filterConditionsCore = new FilterConditionCollection(this);
            this.formatConditionsCore.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(OnFormatConditionChanged);
            this.filterConditionsCore.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(this.OnFilterCollectionChanged);

            // Control styles and default view styles are applied last, once every collection they
            // touch exists.
            SetUpControlStyles();
            SetUpViewStyles();
        }

        bool DevExpress.LookAndFeel.ISupportLookAndFeel.IgnoreChildren { get { return false; } }

        void SetUpControlStyles()
        {
            // The control draws itself entirely in WM_PAINT into an optimized double buffer, which
            // avoids flicker from separate background erasing.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        void SetUpViewStyles()
        {
            // The update lock batches the style reset and fill into a single relayout. The finally
            // block releases it even if one of them throws.
            BeginUpdate();
            try
            {
                RestoreDefaultStyles();
                FillViewStyles(viewStyles);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Handles the changed of the format condition collection and updates the treelist layout.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">
        /// A <see cref="System.ComponentModel.CollectionChangeEventArgs"/> descendant object that contains 
        /// information about the type of change event (add, remove, change) and the criteria object.
        /// </param>
        protected virtual void OnFormatConditionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // While loading, change notifications are ignored, because the conditions are applied
            // after loading completes.
            if(this.IsLoading) return;

            LayoutChanged();

            FireChanged();
        }

        /// <summary>
        /// Handles the changed of the filter condition collection and updates the treelist layout.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">
        /// A <see cref="System.ComponentModel.CollectionChangeEventArgs"/> descendant object that contains 
        /// information about the type of change event (add, remove, change) and the criteria object.
        /// </param>
        protected virtual void OnFilterCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Filtering runs before the layout is recalculated, so the layout reflects the newly
            // hidden or shown nodes.
            if(this.IsLoading) return;

            PerformFilteringNodes();

            LayoutChanged();

            FireChanged();
        }

        /// <summary>
        /// Releases all unmanaged and optionally disposes every managed resource used by an instance of the DevExpress.XtraTreeList.TreeList class.
        /// </summary>
        /// <param name="disposing">true to dispose all managed resources; otherwise -  false.</param>
        protected override void Dispose(bool disposing)
        {
            // The flag is recorded before the IsDisposed check, so it holds the value passed to
            // every call, including a repeat call on an already disposed control. Only the first
            // call with disposing set to true runs the teardown below.
            treeListDisposing = disposing;
            if(disposing && !this.IsDisposed)
            {
                // The customization form is destroyed first, while the data, look-and-feel and
                // columns it may use still exist.
                DestroyCustomization();
                this.Data.Dispose();
                // Setting the currency manager to null goes through the property setter rather
                // than the field, so the setter's own unbinding logic runs before the data source
                // state is discarded.
                this.CurrencyManager = null;
                // Each handler attached in the constructor is detached here with a matching
                // delegate. Removing by a new delegate instance works because delegate equality
                // compares the target and the method.
                lookAndFeel.StyleChanged -= new EventHandler(OnLookAndFeel_StyleChanged);
                lookAndFeel.Dispose();
                elementsLookAndFeel.Dispose();
                appearance.Changed -= new EventHandler(OnAppearanceChanged);
                styles.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(this.OnStyleCollectionChanged);
                styles.IsNeedSerializeStyle -= new DevExpress.Utils.CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
                styles.Clear();
                columns.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(Columns_Changed);
                scrollInfo.VScroll.ValueChanged -= new EventHandler(OnVScroll);
                scrollInfo.HScroll.ValueChanged -= new EventHandler(OnHScroll);
                errorInfo.Changed -= new EventHandler(OnErrorInfo_Changed);
                errorInfo.ClearErrors();
                cloneInfoList.Clear();
                this.OptionsView.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsViewChanged);
                this.optionsBehavior.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsBehaviorChanged);
                this.optionsPrint.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsPrintChanged);
                this.optionsSelection.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(this.OnOptionsSelectionChanged);
                // The printer, view info, painter and handler are disposed after all event sources
                // are unhooked, so a late change notification cannot reach a disposed helper.
                printer.Dispose();
                viewInfo.Dispose();
                painter.Dispose();
                handler.Dispose();
                viewStyles.Clear();
                VisibleColumns.Clear();
                // The column collection is cleared after its CollectionChanged handler was removed
                // above, so clearing does not call Columns_Changed on a control being torn down.
                this.Columns.Clear();
                ClearAutoHeights();
            }
            // The base class is always called, whatever the disposing value, so base resources are
            // released even on the finalizer path.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Displays the about dialog.
        /// </summary>
        public static void About()
        {
            DevExpress.Utils.About.AboutForm.Show(typeof(TreeList), DevExpress.Utils.About.ProductKind.DXperienceWin, DevExpress.Utils.About.ProductInfoStage.Registered);
        }
        #endregion

        #region accessibility

        /// <summary>
        /// Notifies client applications (screen readers, debugging tools, and so on) 
        /// of a specified accessibility event. 
        /// </summary>
        /// <param name="accEvent">The event to be reported.</param>
        /// <param name="objectId">One of the standard OBJID constants or a custom object identifier.</param>
        /// <param name="childId">
        /// The child ID to be reported or CHILDID_SELF to indicate that the event was caused by the object itself.
        /// </param>
        public virtual void AccessibleNotifyClients(System.Windows.Forms.AccessibleEvents accEvent, int objectId, int childId) {
            this.AccessibilityNotifyClients(accEvent, objectId, childId);
        }

        /// <summary>
        /// Returns the accessible control referenced by this object.
        /// </summary>
        /// <returns> An object of the IAccessible type.</returns>
        /// <param name="objectId">An object identifier.</param>
        protected override System.Windows.Forms.AccessibleObject GetAccessibilityObjectById(int objectId) {
            // If no TreeList-specific accessible object is present, the request falls back to the
            // standard WinForms lookup.
            DevExpress.XtraTreeList.Accessibility.TreeListControlAccessible dxAccessible = this.DXAccessible as DevExpress.XtraTreeList.Accessibility.TreeListControlAccessible;
            // The value -1 passed as the second argument is handed to the accessible object's own
            // lookup.
            return dxAccessible == null ? base.GetAccessibilityObjectById(objectId): dxAccessible.GetAccessibleObjectById(objectId, -1);
        }
        #endregion

        #region Data
        /// <summary>
        /// Gets or sets the object used as the data source for the current TreeList control.
        /// </summary>
        [AttributeProvider(typeof(System.ComponentModel.IListSource)),
        DefaultValue((string)null), Description("Gets or sets the object used as the data source for the current TreeList control."),
        Category("Data")]
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                // Assigning the same reference again is ignored, so it does not rebind or re-sort.
                // The comparison is by reference, not by content.
                if (DataSource == value) return;

                dataSource = value;

                UpdateDataSourceOnChangeDataSource();

                // The root nodes are re-sorted recursively after rebinding, so the loaded nodes
                // follow the current sort columns.
                DoSort(Nodes, true);
            }
        }

        /// <summary>
        /// Gets or sets a specific list in a data source whose data is displayed by the TreeList control.
        /// </summary>
        [Category("Data"), Description("Gets or sets a specific list in a data source whose data is displayed by the TreeList control."),
        DefaultValue(""), Localizable(true), Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
        public string DataMember
        {
            get { return dataMember; }
            set 
            {
                // A null value is normalized to an empty string, so the getter never returns null
                // and null compares equal to the empty string.
                if (value == null) value = string.Empty;

                if (DataMember == value) return;

                dataMember = value;

                UpdateDataSourceOnChangeDataSource();
            }
        }
        #endregion
        #region Service Columns        
        /// <summary>
        /// Gets or sets the value that root nodes contain in the field specified by the TreeList.ParentFieldName property.
        /// </summary>
        [Editor("DevExpress.Utils.Editors.UIObjectEditor, DevExpress.Utils.v6.2", typeof(System.Drawing.Design.UITypeEditor)), DevExpress.Utils.Serializing.XtraSerializableProperty,
        Category("Data"), DefaultValue(0), Localizable(true), Description("Gets or sets the value that root nodes contain in the field specified by the TreeList.ParentFieldName property.")]
        public object RootValue
        {
            get { return rootValue; }
            set 
            {
                // A new root value does not reload or relayout the nodes. It only takes effect the
                // next time the tree is built from the data.
                rootValue = value;
            }
        }
        #endregion
        #region ImageList
        /// <summary>
        /// Gets or sets the source of the images that indicate a node's state.
        /// </summary>
        [TypeConverter("DevExpress.Utils.Design.ImageCollectionImagesConverter, DevExpress.Utils.v6.2"),
        DefaultValue(null), Description("Gets or sets the source of the images that indicate a node's state."), Category("Appearance")]
        public object StateImageList
        {
            get { return stateImageList; }
            set
            {
                if (StateImageList == value) return;

                stateImageList = value;
                // Changing an image source marks the cached resources as needing a restore,
                // because row heights and indents depend on image sizes. The layout is then
                // recomputed.
                this.ViewInfo.RC.NeedsRestore = true;                
                LayoutChanged();
            }
        }        
        /// <summary>
        /// Gets or sets the source of the images displayed within selected nodes.
        /// </summary>
        [TypeConverter("DevExpress.Utils.Design.ImageCollectionImagesConverter, DevExpress.Utils.v6.2"),
        DefaultValue(null), Description("Gets or sets the source of the images displayed within selected nodes."), Category("Appearance")]
        public object SelectImageList
        {
            get { return selectImageList; }
            set
            {
                if(SelectImageList == value) return;

                selectImageList = value;
                this.ViewInfo.RC.NeedsRestore = true;                
                LayoutChanged();
            }
        }        
        /// <summary>
        /// Gets or sets the source of images that can be displayed within column headers.
        /// </summary>
        [TypeConverter("DevExpress.Utils.Design.ImageCollectionImagesConverter, DevExpress.Utils.v6.2"),
        Description("Gets or sets the source of images that can be displayed within column headers."), Category("Appearance"),
        DefaultValue(null)]
        public object ColumnsImageList
        {
            get { return columnsImageList; }
            set
            {
                if (ColumnsImageList == value) return;

                columnsImageList = value;
                this.ViewInfo.RC.NeedsRestore = true;                
                LayoutChanged();
            }
        }
        #endregion
        #region Service columns
        /// <summary>
        /// Gets or sets the name of the field whose values represent select image indexes for corresponding nodes.
        /// </summary>
        [TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v6.2.Design"),
        Category("Data"), Description("Gets or sets the name of the field whose values represent select image indexes for corresponding nodes."),
        DevExpress.Utils.Serializing.XtraSerializableProperty, DefaultValue("ImageIndex"),
        Localizable(true)]
        public string ImageIndexFieldName
        {
            get { return imageIndexFieldName; }
            set
            {
                if (value == null) value = string.Empty;

                if (ImageIndexFieldName == value) return;

                imageIndexFieldName = value;
                // A changed service field name is passed on to ServiceColumnChanged along with
                // which field it is. Null is already normalized to empty.
                ServiceColumnChanged(ServiceColumnEnum.ImageIndexFieldName, ImageIndexFieldName);
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the key field of the data source bound to the XtraTreeList 
        /// control.
        /// </summary>
        [DevExpress.Utils.Serializing.XtraSerializableProperty, DefaultValue("ID"),
        TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v6.2.Design"),
        Category("Data"), Description("Gets or sets a value specifying the key field of the data source bound to the XtraTreeList control."),
        Localizable(true)]
        public string KeyFieldName
        {
            get { return keyFieldName; }
            set
            {
                if (value == null) value = string.Empty;

                if (KeyFieldName == value) return;

                keyFieldName = value;
                // The key field links each record to the parent values of its children. Changing
                // it affects how the hierarchy is built.
                ServiceColumnChanged(ServiceColumnEnum.KeyFieldName, KeyFieldName);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the data source field identifying the parent record in this data source.
        /// </summary>
        [DefaultValue("ParentID"), Localizable(true),
        DevExpress.Utils.Serializing.XtraSerializableProperty,
        TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v6.2.Design"),
        Category("Data"), Description("Gets or sets a value representing the data source field identifying the parent record in this data source.")]
        public string ParentFieldName
        {
            get { return parentFieldName; }
            set
            {
                if (value == null) value = string.Empty;

                if (ParentFieldName == value) return;

                parentFieldName = value;
                ServiceColumnChanged(ServiceColumnEnum.ParentFieldName, ParentFieldName);
            }
        }

        /// <summary>
        /// Gets or sets the name of the field used to display the preview.
        /// </summary>
        [DefaultValue(""), Localizable(true), Description("Gets or sets the name of the field used to display the preview."),
        DevExpress.Utils.Serializing.XtraSerializableProperty,
        TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v6.2.Design"),
        Category("Data")]
        public string PreviewFieldName
        {
            get { return previewFieldName; }
            set
            {
                if (value == null) value = string.Empty;

                if (PreviewFieldName == value) return;

                previewFieldName = value;                
                // The preview field only affects display, so a relayout is enough and no service
                // column processing is needed.
                LayoutChanged();
            }
        }
        #endregion
        #region OptionsView
        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You must use the OptionsView property instead")]
        public ViewOptionsFlags ViewOptions
        {
            // The old flags read and write OptionsView, so callers that still set them at run
            // time change what is drawn.
            get { return ViewOptionsCore; }
            set
            {
                OptionsView.ConvertFromFlags(value);
            }
        }

        bool ShouldSerializeOptionsView()
        {
            // The options object decides for itself whether it differs from its defaults, and
            // therefore whether the designer writes it.
            return this.OptionsView.ShouldSerializeCore(this);
        }

        /// <summary>
        /// Provides access to the tree list's display options.
        /// </summary>
        [Description("Provides access to the tree list's display options."), Category("Options"),
        DevExpress.Utils.Serializing.XtraSerializableProperty(DevExpress.Utils.Serializing.XtraSerializationVisibility.Content, DevExpress.Utils.Serializing.XtraSerializationFlags.DefaultValue),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TreeListOptionsView OptionsView
        {
            get { return this.optionsView; }
        }
        #endregion
        #region OptionsSelection
        /// <summary>
        /// The focused row is shown whole, not its focused cell (OptionsSelection.EnableAppearanceFocusedCell off).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FullRowSelect
        {
            get { return !OptionsSelection.EnableAppearanceFocusedCell; }
            set { OptionsSelection.EnableAppearanceFocusedCell = !value; }
        }

        /// <summary>
        /// This API supports the .NET infrastructure.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You must use the OptionsSelection property instead")]
        public SelectionOptionsFlags SelectionOptions
        {
            get { return SelectionOptionsCore; }
            set
            {
                OptionsSelection.ConvertFromFlags(value);
            }
        }

        bool ShouldSerializeOptionsSelection()
        {
            return this.OptionsSelection.ShouldSerializeCore(this);
        }

        /// <summary>
        /// Provides access to the tree list's selection options. 
        /// </summary>
        [DevExpress.Utils.Serializing.XtraSerializableProperty(DevExpress.Utils.Serializing.XtraSerializationVisibility.Content, DevExpress.Utils.Serializing.XtraSerializationFlags.DefaultValue),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Provides access to the tree list's selection options. "), Category("Options")]
        public TreeListOptionsSelection OptionsSelection
        {
            get { return this.optionsSelection; }
        }
        #endregion
        #region OptionsBehavior
        /// <summary>
        /// This API supports the .NET infrastructure.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You must use the OptionsBehavior property instead")]
        public BehaviorOptionsFlags BehaviorOptions
        {
            get { return BehaviorOptionsCore; }
            set
            {
                // The old behavior flags also carried MultiSelect. That flag now lives in
                // OptionsSelection, so it is split out here.
                OptionsBehavior.ConvertFromFlags(value);
                OptionsSelection.SetMultiSelect((value & BehaviorOptionsFlags.MultiSelect) != 0);
                oldBehaviorFlags = value;
            }
        }

        bool ShouldSerializeOptionsBehavior()
        {
            return this.OptionsBehavior.ShouldSerializeCore(this);
        }

        /// <summary>
        /// Provides access to the tree list's behavior options.
        /// </summary>
        [DevExpress.Utils.Serializing.XtraSerializableProperty(DevExpress.Utils.Serializing.XtraSerializationVisibility.Content, DevExpress.Utils.Serializing.XtraSerializationFlags.DefaultValue),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Options"), Description("Provides access to the tree list's behavior options.")]
        public TreeListOptionsBehavior OptionsBehavior
        {
            get { return this.optionsBehavior; }
        }
        #endregion
        #region OptionsPrint
        /// <summary>
        /// This API supports the .NET infrastructure.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You must use the OptionsPrint property instead")]
        public PrintOptionsFlags PrintOptions
        {
            get { return OptionsPrint.ConvertToFlags(); }
            set
            {
                OptionsPrint.ConvertFromFlags(value);
            }
        }

        bool ShouldSerializeOptionsPrint()
        {
            return this.OptionsPrint.ShouldSerializeCore(this);
        }
        #endregion
    }
}
