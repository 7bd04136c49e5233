using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.Dragging;
using DevExpress.XtraEditors.Container;
namespace DevExpress.XtraTreeList {
#if XTRATREELIST3_REPEATS_OF_001 // 003's layouts of types that 001 holds with the members the callers name; 001's are built
	#region public enum ViewOptions
	///<exclude/>
	[Flags]
	public enum ViewOptionsFlags {
		///<exclude/>
		None = 0,
		///<exclude/>
		ImageIndentsFlag = 1,
		///<exclude/>
		LinesFlag = 2,
		///<exclude/>
		ButtonsFlag = 4,
		///<exclude/>
		FocusRectFlag = 8,
		///<exclude/>
		GridLinesFlag = 16,
		///<exclude/>
		HorzGridlinesFlag = 32,
		///<exclude/>
		VertGridlinesFlag = 64,
		///<exclude/>
		EnableHeaderImage = 128,
		///<exclude/>
		EnablePreviewLineMove = 256,
		///<exclude/>
		EnableColumnMove = 512,
		///<exclude/>
		EnableColumnSize = 1024
	}
	#endregion
#endif
	#region public enum SelectionOptions
	///<exclude/>
	[Flags]
	public enum SelectionOptionsFlags {
		///<exclude/>
		None = 0,
		///<exclude/>
		UseStyles = 1,
		///<exclude/>
		UseTreeSelection = 2,
		///<exclude/>
		UseIndicatorSelection = 4,
		///<exclude/>
		UseBands = 8,
		///<exclude/>
		UseBandsWhenCustomizing = 16,
		///<exclude/>
		EnableAlphaBlend = 32,
		// The flags TreeListOptionsSelection converts.
		InvertSelection = 64, EnableAppearanceFocusedRow = 128, EnableAppearanceFocusedCell = 256
	}
	#endregion
#if XTRATREELIST3_REPEATS_OF_001 // 003's layouts of types that 001 holds with the members the callers name; 001's are built
	#region public enum BehaviorOptions
	///<exclude/>
	[Flags]
	public enum BehaviorOptionsFlags {
		///<exclude/>
		None = 0,
		///<exclude/>
		MultiSelect = 1,
		///<exclude/>
		EditOnShowEditor = 2,
		///<exclude/>
		EditOnClick = 4,
		///<exclude/>
		AllowExpandOnButtonClick = 8,
		///<exclude/>
		AutomaticSelectOnFocusedNodeChange = 16,
		///<exclude/>
		AllowTabNavigation = 32,
		///<exclude/>
		ExtendedTabNavigation = 64,
		///<exclude/>
		ExpandNodeOnDrag = 128,
		///<exclude/>
		ShowEditorOnMouseUp = 256,
		NoSize2 = 512
	}
	#endregion
	#region public enum PrintOptions
	///<exclude/>
	[Flags]
	public enum PrintOptionsFlags {
		///<exclude/>
		None = 0,
		///<exclude/>
		UseFilterValues = 1,
		///<exclude/>
		AllNodes = 2,
		///<exclude/>
		UseImages = 4,
		///<exclude/>
		UsePrintStyles = 8
	}
	#endregion
	#region public enum MenuOptions
	///<exclude/>
	[Flags]
	public enum MenuOptionsFlags {
		///<exclude/>
		None = 0,
		///<exclude/>
		MenuColumnBandCustomization = 1,
		///<exclude/>
		MenuColumnColumnSorting = 2
	}
	#endregion
#endif
	#region public enum ImageIndexFields
	///<exclude/>
	[Flags]
	public enum ImageIndexFields {
		///<exclude/>
		None = 0,
		///<exclude/>
		StateImageIndex = 1,
		///<exclude/>
		ImageIndex1 = 2,
		///<exclude/>
		ImageIndex2 = 4,
		///<exclude/>
		ImageIndex3 = 8
	}
	#endregion
#if XTRATREELIST3_REPEATS_OF_001 // 003's layouts of types that 001 holds with the members the callers name; 001's are built
	///<exclude/>
	public enum LineStyle {
		///<exclude/>
		Percent25,
		///<exclude/>
		Percent50,
		///<exclude/>
		Percent75
	}
	#region public enum ShowButtonMode
	///<exclude/>
	public enum ShowButtonModeEnum {
		///<exclude/>
		ShowForFocusedCell,
		///<exclude/>
		ShowAlways,
		///<exclude/>
		ShowForFocusedRow,
		///<exclude/>
		ShowForFocusedColumn,
		///<exclude/>
		CustomizationForm, 
	}
	#endregion
#endif
	#region TreeList
	///<exclude/>
	[
	ToolboxItem(true),
	ToolboxBitmap(typeof(TreeList), "Bitmaps.TreeList.bmp"),
	Designer("DevExpress.XtraTreeList.Design.TreeListDesigner, DevExpress.XtraTreeList3.Design", typeof(System.ComponentModel.Design.IDesigner)),
	DefaultEvent("FocusedNodeChanged"),
	DefaultProperty("Nodes"),
	]
	public partial class TreeList :
		EditorContainer, IPrintable,  IXtraSerializable, INavigatableControl, IToolTipControlClient, IAppearanceOwner, ISupportLookAndFeel, IDXManagerPopupMenu {
		int focusedNodeChangedCounter = 0;
#if XTRATREELIST3_REPEATS // repeats of 002 TreeList members; 002 is built
		Point contextMenuPoint = DragWindow.InvisiblePoint;
#endif
		TreeListNode focusedNodeCandidate = null;
		#region Init
#if XTRATREELIST3_REPEATS // repeats of 002 TreeList members; 002 is built
		///<exclude/>
		public TreeList() : base() {
			appearance = new TreeListAppearanceCollection(this);
			appearance.Changed += new EventHandler(OnAppearanceChanged);
			this.lookAndFeel = new ControlUserLookAndFeel(this);
			this.lookAndFeel.StyleChanged += new EventHandler(OnLookAndFeel_StyleChanged);
			this.elementsLookAndFeel = new EmbeddedLookAndFeel();
			UpdateElementsLookAndFeel();
			painter = CreatePainterCore();
			viewInfo = CreateViewInfo();
			handler = CreateHandler();
			printer = CreatePrinter();
			customizationForm = null;
			navigationHelper = new NavigatableControlHelper();
			
			scrollInfo = new ScrollInfo(this);
			scrollInfo.VScroll.ValueChanged += new EventHandler(OnVScroll);
			scrollInfo.HScroll.ValueChanged += new EventHandler(OnHScroll);
			
			// The scroll bars take their look and feel from ElementsLookAndFeel, so it has to be
			// created and updated above before this point.
			scrollInfo.VScroll.LookAndFeel.ParentLookAndFeel = ElementsLookAndFeel;
			scrollInfo.HScroll.LookAndFeel.ParentLookAndFeel = ElementsLookAndFeel;
			
			this.Controls.AddRange(new Control[] {scrollInfo.VScroll, scrollInfo.HScroll});
			this.horzScrollVisibility = ScrollVisibility.Auto;
			this.vertScrollVisibility = ScrollVisibility.Auto;
			
			nodes = new TreeListNodes(this);
			columns = CreateColumns();
			
			// This handler is detached in Dispose before the columns are cleared there.
			this.columns.CollectionChanged += new CollectionChangeEventHandler(Columns_Changed);
			
			dataSource = null;
			dataMember = string.Empty;
			currencyManager = null;
			// The data object is created after the nodes and columns it works with.
			data = CreateDataCore();
			
			VisibleColumns = new DevExpress.XtraTreeList.ViewInfo.VisibleColumnsList();
			SortedColumns = new DevExpress.XtraTreeList.ViewInfo.VisibleColumnsList();
			// The comparer takes the SortedColumns list created on the line above, so that list
			// has to exist before the comparer is made.
			this.nodesComparer = new NodesComparer(this, SortedColumns);
			
			this.nodesIterator = CreateNodesIterator();
			selection = new TreeListMultiSelection(this);
			this.errorInfo = new ErrorInfo();
			this.errorInfo.Changed += new EventHandler(OnErrorInfo_Changed);
			cloneInfoList = new CloneInfoCollection();
			// A root value of 0 matches the default of the RootValue property.
			rootValue = 0;
			deletingNodeID = -1;
			pressedColumn = sizedColumn = null;
			this.pressedNode = null;
			this.currentSetFocus = null;
			this.stateImageList = this.selectImageList = this.columnsImageList = null;
			// All lock counters start at zero, meaning unlocked. Each Begin or Lock call is
			// matched by an End or Unlock.
			lockUpdate = lockScrollUpdate = lockSort = lockListChanged = lockUpdateDataSource = lockUnbound = lockReloadNodes = lockDelete = lockRefresh = lockDeserializing = lockExpandCollapse = 0;
			
			keyFieldName = defKeyFieldName;
			parentFieldName = defParentFieldName;
			imageIndexFieldName = defImageIndexFieldName;
			previewFieldName = string.Empty;
			borderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			showButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedCell;
			autoHeights = new Hashtable();
			optionsView = CreateOptionsView();
			optionsView.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsViewChanged);
			optionsBehavior = CreateOptionsBehavior(); optionsBehavior.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsBehaviorChanged);
			optionsPrint = CreateOptionsPrint();
			optionsPrint.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsPrintChanged);
			optionsSelection = CreateOptionsSelection();
			optionsSelection.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsSelectionChanged);
			optionsMenu = CreateOptionsMenu();
			ClearInternalSettings();
			// A height of -1 means the row and column panel heights are computed from the layout.
			// CheckRowHeight keeps -1 as it is.
			rowHeight = -1;
			columnPanelRowHeight = -1;
			previewLineCount = 1;
			customizationRowCount = 7;
			indicatorWidth = -1;
			rowAsFooterCount = 0;
			dragExpandDelay = 1000;
			horzScrollStep = 3;
			treeLevelWidth = 18;
			treeLineStyle = LineStyle.Percent50;
			viewStyles = new StyleHashTable(this);
			viewStylesInfo = CreateViewStylesInfo();
			bestFitVisibleOnly = false;
			treeListDisposing = false;
#pragma warning disable 219
			mouseIn = false;
			blending = null;
			styles = new ViewStyleHashtable();
			styles.CollectionChanged += new CollectionChangeEventHandler(OnStyleCollectionChanged);
			styles.IsNeedSerializeStyle += new CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
			customizationFormBounds = System.Drawing.Rectangle.Empty;
#pragma warning restore 219
			layoutVersion = string.Empty;
			// Dropping is allowed only when node dragging is on, so OptionsBehavior has to be
			// created above before this line.
			this.AllowDrop = OptionsBehavior.DragNodes;
			SetUpControlStyles();
			// The view styles are filled inside BeginUpdate and EndUpdate, so the layout is
			// updated once after all the defaults are set, and EndUpdate still runs if filling
			// throws.
			SetUpViewStyles();
		}
		/// <summary>
		/// Each event key is a separate object instance, used to tell event handlers apart.
		/// </summary>
		static TreeList() {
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
		}

		bool ISupportLookAndFeel.IgnoreChildren { get { return false; } }

		void SetUpControlStyles()
		{
			// Double buffering together with UserPaint and AllPaintingInWmPaint does all painting
			// in WM_PAINT into a buffer, so background erase and paint do not flicker.
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}
		void SetUpViewStyles()
		{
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
#endif
		bool treeListDisposing;
#if XTRATREELIST3_REPEATS // repeats of 002 TreeList members; 002 is built
		///<exclude/>
		protected override void Dispose(bool disposing) {
			// This flag is set before any teardown, so code reached from the calls below can read
			// TreeListDisposing and know the control is being disposed explicitly.
			treeListDisposing = disposing;
			// The IsDisposed check keeps a second Dispose(true) from disposing the data,
			// look-and-feel objects and painters again and from detaching handlers that are
			// already gone.
			if(disposing && !this.IsDisposed) {
				DestroyCustomization();
				this.Data.Dispose();
				// Setting CurrencyManager to null goes through the property setter, so any binding
				// it holds is let go before the data object is gone.
				this.CurrencyManager = null;
				// Each handler is detached with a new delegate of the same method; delegate
				// equality is by target and method, so the one attached in the constructor is
				// removed.
				this.lookAndFeel.StyleChanged -= new EventHandler(OnLookAndFeel_StyleChanged);
				this.lookAndFeel.Dispose();
				this.elementsLookAndFeel.Dispose();
				this.appearance.Changed -= new EventHandler(OnAppearanceChanged);
				this.styles.CollectionChanged -= new CollectionChangeEventHandler(OnStyleCollectionChanged);
				this.styles.IsNeedSerializeStyle -= new CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
				this.styles.Clear();
				this.columns.CollectionChanged -= new CollectionChangeEventHandler(Columns_Changed);
				scrollInfo.VScroll.ValueChanged -= new EventHandler(OnVScroll);
				scrollInfo.HScroll.ValueChanged -= new EventHandler(OnHScroll);
				this.errorInfo.Changed -= new EventHandler(OnErrorInfo_Changed);
				this.errorInfo.ClearErrors();
				this.cloneInfoList.Clear();
				this.optionsView.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsViewChanged);
				this.optionsBehavior.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsBehaviorChanged);
				this.optionsPrint.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsPrintChanged);
				this.optionsSelection.Changed -= new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsSelectionChanged);
				this.printer.Dispose();
				this.viewInfo.Dispose();
				this.painter.Dispose();
				this.handler.Dispose();
				this.viewStyles.Clear();
				this.VisibleColumns.Clear();
				// Columns are cleared only after the columns CollectionChanged handler was
				// detached above, so clearing them during disposal does not run Columns_Changed on
				// a control that is half torn down.
				this.Columns.Clear();
				ClearAutoHeights();
			}
			base.Dispose(disposing);
		}
#endif
		#endregion
#if XTRATREELIST3_REPEATS // repeats of 002 TreeList members; 002 is built
		///<exclude/>
		public static void About() {
			DevExpress.Utils.About.AboutForm.Show(typeof(DevExpress.XtraTreeList.TreeList), DevExpress.Utils.About.ProductKind.XtraTreeList);
		}

#endif
		#region Properties
#if XTRATREELIST3_REPEATS // repeats of 002 TreeList members; 002 is built
		///<exclude/>
		[DefaultValue(null),
		TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design"),
		Category("Data")]
		public object DataSource {
			get { return dataSource; }
			set {
				// Assigning the same object again returns at once, so the data is not reloaded and
				// the nodes are not sorted again.
				if(DataSource == value) return;
				this.dataSource = value;
				UpdateDataSourceOnChangeDataSource();
				// The nodes are sorted only after UpdateDataSourceOnChangeDataSource, because the
				// sort works on the nodes built from the new source.
				DoSort(Nodes);
			}
		}
		///<exclude/>
		[DefaultValue(""), 
		Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor)), 
		Category("Data"),
		Localizable(true)]
		public string DataMember {
			get { return dataMember; }
			set {
				// A null member is stored as an empty string, so setting null when the member is
				// already empty changes nothing and reloads nothing.
				if(value == null) value = string.Empty;
				if(DataMember == value) return;
				this.dataMember = value;
				UpdateDataSourceOnChangeDataSource();
			}
		}
		///<exclude/>
		[DefaultValue(0),
		XtraSerializableProperty,
		Editor("DevExpress.Utils.Editors.UIObjectEditor, DevExpress.Utils3", typeof(System.Drawing.Design.UITypeEditor)),
		Category("Data"), Localizable(true)]
		public object RootValue {
			get { return rootValue; }
			set { rootValue = value; }
		}
		///<exclude/>
		[DefaultValue(null)]
		[Category("Appearance")]
		public ImageList StateImageList {
			get { return this.stateImageList; }
			set {
				if(StateImageList != value) {
					this.stateImageList = value;
					// A new image list can change image sizes, so the cached row sizes are marked
					// for rebuilding before the layout is updated.
					this.ViewInfo.RC.NeedsRestore = true;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[DefaultValue(null)]
		[Category("Appearance")]
		public ImageList SelectImageList {
			get { return this.selectImageList; }
			set {
				if(SelectImageList != value) {
					this.selectImageList = value;
					this.ViewInfo.RC.NeedsRestore = true;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[DefaultValue(null)]
		[Category("Appearance")]
		public ImageList ColumnsImageList {
			get { return this.columnsImageList; }
			set {
				if(ColumnsImageList != value) {
					this.columnsImageList = value;
					this.ViewInfo.RC.NeedsRestore = true;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[DefaultValue("ImageIndex"), 
		Category("Data"),
		Localizable(true),
		TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList3.Design"), 
		XtraSerializableProperty]
		public string ImageIndexFieldName {
			get { return imageIndexFieldName; }
			set {
				if(value == null) value = string.Empty;
				if(ImageIndexFieldName != value) {
					imageIndexFieldName = value;
					// The key, parent and image index field names set service columns, so a change
					// goes through ServiceColumnChanged and not only a layout update.
					ServiceColumnChanged(ServiceColumnEnum.ImageIndexFieldName, ImageIndexFieldName);
				}
			}
		}
		///<exclude/>
		[DefaultValue("ID"),
		XtraSerializableProperty,
		TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList3.Design"), 
		Category("Data"),
		Localizable(true)]
		public string KeyFieldName {
			get { return keyFieldName; }
			set {
				if(value == null) value = string.Empty;
				if(KeyFieldName != value) {
					keyFieldName = value;
					ServiceColumnChanged(ServiceColumnEnum.KeyFieldName, KeyFieldName);
				}
			}
		}
		///<exclude/>
		[DefaultValue("ParentID"), 
		XtraSerializableProperty,
		Category("Data"),
		Localizable(true),
		TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList3.Design")]
		public string ParentFieldName {
			get { return parentFieldName; }
			set {
				if(value == null) value = string.Empty;
				if(ParentFieldName != value) {
					parentFieldName = value;
					ServiceColumnChanged(ServiceColumnEnum.ParentFieldName, ParentFieldName);
				}
			}
		}
		///<exclude/>
		[DefaultValue(""),
		XtraSerializableProperty,
		Category("Data"),
		Localizable(true),
		TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList3.Design")]
		public string PreviewFieldName {
			get { return previewFieldName; }
			set {
				if(value == null) value = string.Empty;
				if(PreviewFieldName != value) {
					previewFieldName = value;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[Obsolete("You must use the OptionsView property instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public ViewOptionsFlags ViewOptions {
			get { return ViewOptionsFlags.None; }
			// This obsolete setter acts only while the control is loading, converting flags from
			// older stored layouts into OptionsView. At any other time it is ignored, and the
			// getter always returns None.
			set { if(IsLoading) OptionsView.ConvertFromFlags(value); }
		}
		bool ShouldSerializeOptionsView() { return OptionsView.ShouldSerializeCore(this); }
		///<exclude/>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Options"),
		XtraSerializableProperty(XtraSerializationVisibility.Collection, XtraSerializationFlags.Cloneable)
		]
		public TreeListOptionsView OptionsView { get { return optionsView; } }
		///<exclude/>
		[Obsolete("You must use the OptionsSelection property instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public SelectionOptionsFlags SelectionOptions {
			get { return SelectionOptionsFlags.None; }
			set {
				if(IsLoading) OptionsSelection.ConvertFromFlags(value);
			}
		}
		bool ShouldSerializeOptionsSelection() { return OptionsSelection.ShouldSerializeCore(this); }
		///<exclude/>
		[XtraSerializableProperty(XtraSerializationVisibility.Collection, XtraSerializationFlags.Cloneable), 
		Category("Options"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListOptionsSelection OptionsSelection { get { return optionsSelection; } }
		///<exclude/>
		[Obsolete("You must use the OptionsBehavior property instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public BehaviorOptionsFlags BehaviorOptions {
			get { return BehaviorOptionsFlags.None; }
			set {
				// The MultiSelect bit is copied into OptionsSelection as well as OptionsBehavior,
				// so older stored flags still turn on multi-select.
				if(IsLoading) {
					OptionsBehavior.ConvertFromFlags(value);
					OptionsSelection.SetMultiSelect((value & BehaviorOptionsFlags.MultiSelect) != 0);
				}
			}
		}
		bool ShouldSerializeOptionsBehavior() { return OptionsBehavior.ShouldSerializeCore(this); }
		///<exclude/>
		[XtraSerializableProperty(XtraSerializationVisibility.Collection, XtraSerializationFlags.Cloneable), 
		Category("Options"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
		///<exclude/>
		[Obsolete("You must use the OptionsPrint property instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public PrintOptionsFlags PrintOptions {
			get { return PrintOptionsFlags.None; }
			set {
				if(IsLoading) OptionsPrint.ConvertFromFlags(value);
			}
		}
		bool ShouldSerializeOptionsPrint() { return OptionsPrint.ShouldSerializeCore(this); }
#endif
		///<exclude/>
		[XtraSerializableProperty(XtraSerializationVisibility.Collection, XtraSerializationFlags.Cloneable), 
		Category("Options"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListOptionsPrint OptionsPrint { get { return optionsPrint; } }
		///<exclude/>
		[Obsolete("You must use the OptionsMenu property instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public MenuOptionsFlags MenuOptions {
			get { return MenuOptionsFlags.None; }
			set {
				if(IsLoading) OptionsMenu.ConvertFromFlags(value);
			}
		}
		bool ShouldSerializeOptionsMenu() { return OptionsMenu.ShouldSerializeCore(this); }
		///<exclude/>
		[XtraSerializableProperty(XtraSerializationVisibility.Collection, XtraSerializationFlags.Cloneable),
		Category("Options"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeListOptionsMenu OptionsMenu { get { return optionsMenu; } }
		///<exclude/>
		[DefaultValue(XtraEditors.Controls.BorderStyles.Default),
		Category("Appearance"),
		XtraSerializableProperty]
		public XtraEditors.Controls.BorderStyles BorderStyle {
			get { return borderStyle; }
			set {
				if(BorderStyle == value) return;
				borderStyle = value;
				LayoutChanged();
			}
		}
		///<exclude/>
		[DefaultValue(ShowButtonModeEnum.ShowForFocusedCell),
		Category("Appearance"),
		Localizable(true),
		XtraSerializableProperty]
		public ShowButtonModeEnum ShowButtonMode {
			get { return showButtonMode; }
			set {
				if(ShowButtonMode != value) {
					showButtonMode = value;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int GroupButtonSize {
			get { return -1; }
			set { }
		}
		///<exclude/>
		[DefaultValue(-1),
		Category("Appearance"),
		XtraSerializableProperty]
		public virtual int IndicatorWidth {
			get { return indicatorWidth; }
			set {
				// Any width under 4 becomes -1, the default. For example 3 is stored as -1 and 4
				// is kept as 4.
				if(value < 4) value = -1;
				if(IndicatorWidth == value) return;
				indicatorWidth = value;
				LayoutChanged();
			}
		}
		///<exclude/>
		[DefaultValue(1),
		Category("Appearance"),
		Localizable(true),
		XtraSerializableProperty]
		public int PreviewLineCount {
			get { return previewLineCount; }
			set {
				// The preview line count is held between 1 and 10. For example 0 becomes 1 and 15
				// becomes 10.
				if(value < 1) value = 1;
				if(value > 10) value = 10;
				if(PreviewLineCount != value) {
					previewLineCount = value;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[DefaultValue(7),
		Category("Appearance"),
		Localizable(true),
		XtraSerializableProperty]
		public int CustomizationRowCount {
			get { return customizationRowCount; }
			set {
				// The row count of the customization window is held between 3 and 30, and an open
				// window is resized at once to the new count.
				if(value < 3) value = 3;
				if(value > 30) value = 30;
				if(customizationRowCount != value) {
					customizationRowCount = value;
					if(CustomizationForm != null) {
						CustomizationForm.UpdateSize();
					}
				}
			}
		}
		///<exclude/>
		protected virtual int MinRowHeight { get { return 8; } }
		/// <summary>
		/// -1 passes through as the default height. Any other value under MinRowHeight is raised to
		/// it, so with the base minimum of 8 a value of 5 becomes 8 and 0 becomes 8.
		/// </summary>
		internal int CheckRowHeight(int value) {
			if(value < MinRowHeight && value != -1) value = MinRowHeight;
			return value;
		}
		///<exclude/>
		[XtraSerializableProperty,
		Localizable(true),
		Category("Appearance"),
		DefaultValue(-1)]
		public int RowHeight {
			get { return rowHeight; }
			set {
				value = CheckRowHeight(value);
				if(RowHeight == value) return;
				rowHeight = value;
				viewInfo.RC.NeedsRestore = true;
				LayoutChanged();
			}
		}
		///<exclude/>
		[DefaultValue(-1),
		Localizable(true),
		Category("Appearance"),
		XtraSerializableProperty]
		public int ColumnPanelRowHeight {
			get { return columnPanelRowHeight; }
			set {
				// Values below -1 become -1, the default. 0 and larger values are kept.
				if(value < -1) value = -1;
				if(ColumnPanelRowHeight != value) {
					columnPanelRowHeight = value;
					viewInfo.RC.NeedsRestore = true;
					LayoutChanged();
				}
			}
		}
		///<exclude/>
		[DefaultValue(1000),
		Localizable(true),
		Category("Behavior"),
		XtraSerializableProperty]
		public int DragExpandDelay {
			get { return dragExpandDelay; }
			set {
				// The delay is held between 5 and 4000. The value is stored without a layout
				// update, and setting the same value again has no side effect.
				if(value < 5) value = 5;
				if(value > 4000) value = 4000;
				dragExpandDelay = value;
			}
		}
		///<exclude/>
		[Browsable(false)]
		public DevExpress.XtraTreeList.Columns.TreeListCustomizationForm CustomizationForm { get { return customizationForm; } }
		///<exclude/>
		[Browsable(false)]
		public TreeListNodesIterator NodesIterator { get { return nodesIterator; } }
		///<exclude/>
		[Browsable(false)]
		public TreeListPainter Painter { get { return painter; } }
		///<exclude/>
		[Browsable(false)]
		public TreeListState State { get { return Handler.State; } }
		///<exclude/>
		[Browsable(false)]
		public bool IsUnboundMode { get { return Data.IsUnboundMode; } }
		///<exclude/>
		[Browsable(false)]
		public virtual bool CanShowEditor {
			get {
				if(State != TreeListState.Regular && State != TreeListState.NodePressed) return false;
				if(!OptionsBehavior.Editable) return false;
				// The editor is refused when no cell has focus or the focused row or cell index
				// lies outside the current row and visible column counts. This check runs before
				// FocusedColumn is read.
				if(FocusedRowIndex < 0 || FocusedRowIndex > RowCount - 1 || FocusedCellIndex < 0 || FocusedCellIndex > VisibleColumnCount - 1) return false;
				if(!FocusedColumn.OptionsColumn.AllowEdit) return false;
				bool cancel = false;
				// ShowingEditor is raised only after all the built-in checks pass, so handlers
				// never see a request the control itself would refuse. Each read of this property
				// can raise it again.
				RaiseShowingEditor(ref cancel);
				return !cancel;
			}
		}
		///<exclude/>
		[XtraSerializableProperty,
		Localizable(true),
		DefaultValue(false),
		Category("Behavior")]
		public bool BestFitVisibleOnly {
			get { return bestFitVisibleOnly; }
			set {
				bestFitVisibleOnly = value;
			}
		}
		bool TreeListFormDisposing {
			get {
				Form form = this.FindForm();
				// This is true only when the control sits on a form that is being disposed. It is
				// false when the control has no form.
				return form != null && form.Disposing;
			}
		}
		///<exclude/>
		[Browsable(false)]
		public bool TreeListDisposing { get { return treeListDisposing; } }
		///<exclude/>
		[Browsable(false)]
		public TreeListMultiSelection Selection { get { return selection; } }
		bool ShouldSerializeLookAndFeel() { return LookAndFeel.ShouldSerialize(); }
		///<exclude/>
		[Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
		public virtual DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get { return this.lookAndFeel; } }
		///<exclude/>
		protected internal DevExpress.LookAndFeel.UserLookAndFeel ElementsLookAndFeel { get { return this.elementsLookAndFeel; } }
		#endregion
	}
	#endregion
}
