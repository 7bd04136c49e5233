/*
 * Builds the TreeList control and exposes its data binding, appearance, layout and scrolling
 * properties. InitializeComponent creates the painter, view info, handler, printer, scroll bars,
 * node and column collections, data layer, selection and style tables, zeroes every lock counter,
 * applies default option flags and then restores view styles. Most setters normalize or clamp the
 * incoming value, return early when it is unchanged, store it, and then refresh through
 * LayoutChanged (often after setting viewInfo.RC.NeedsRestore) or a narrower recalculation.
 * Dispose unsubscribes each of the seven event handlers that InitializeComponent attaches before
 * it disposes the owned helpers.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.About;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Externals;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.Customization;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.StyleFormatConditions;
namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient {
		/// <summary>
		/// The order of creation matters here. lookAndFeel must exist before the scroll bars take
		/// it as their ParentLookAndFeel. SortedColumns must exist before NodesComparer receives
		/// it. AllowDrop comes after behaviorOptions is assigned because it tests a behavior
		/// option. SetUpViewStyles runs last, once the style tables and option flags are in place.
		/// </summary>
		void InitializeComponent() {
			this.lookAndFeel = new UserLookAndFeel();
			this.lookAndFeel.StyleChanged += new EventHandler(OnLookAndFeel_StyleChanged);
			this.painter = CreatePainterCore();
			this.viewInfo = CreateViewInfo();
			this.handler = CreateHandler();
			this.printer = CreatePrinter();
			this.customizationForm = null;
			this.navigationHelper = new NavigatableControlHelper();
			this.scrollInfo = new ScrollInfo(this);
			this.scrollInfo.VScroll.ValueChanged += new EventHandler(OnVScroll);
			this.scrollInfo.HScroll.ValueChanged += new EventHandler(OnHScroll);
			this.scrollInfo.VScroll.LookAndFeel.ParentLookAndFeel = this.LookAndFeel;
			this.scrollInfo.HScroll.LookAndFeel.ParentLookAndFeel = this.LookAndFeel;
			this.Controls.AddRange(new Control[] { this.scrollInfo.VScroll, this.scrollInfo.HScroll });
			this.horzScrollVisibility = ScrollVisibility.Auto;
			this.vertScrollVisibility = ScrollVisibility.Auto;
			this.nodes = new TreeListNodes(this);
			this.columns = CreateColumns();
			this.columns.CollectionChanged += new CollectionChangeEventHandler(Columns_Changed);
			this.dataSource = null;
			this.dataMember = String.Empty;
			this.currencyManager = null;
			this.data = CreateDataCore();
			this.VisibleColumns = new VisibleColumnsList();
			this.SortedColumns = new VisibleColumnsList();
			this.nodesComparer = new NodesComparer(this, this.SortedColumns);
			this.nodesIterator = CreateNodesIterator();
			this.selection = new TreeListMultiSelection(this);
			this.ToolTipController = new ToolTipController();
			this.errorInfo = new ErrorInfo();
			this.errorInfo.Changed += new EventHandler(OnErrorInfo_Changed);
			this.rootValue = 0;
			this.deletingNodeID = -1;
			this.pressedColumn = this.sizedColumn = null;
			this.pressedNode = null;
			this.lockUpdate = this.lockScrollUpdate = this.lockSort = 
				this.lockListChanged = this.lockUpdateDataSource = this.lockUnbound = 
				this.lockReloadNodes = this.lockDelete = 0;
			this.keyFieldName = defKeyFieldName;
			this.parentFieldName = defParentFieldName;
			this.imageIndexFieldName = defImageIndexFieldName;
			this.previewFieldName = String.Empty;
			this.borderStyle = BorderStyles.Default;
			this.showButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
			this.autoHeights = new Hashtable();
			ClearInternalSettings();
			this.rowHeight = -1;
			this.columnPanelRowHeight = -1;
			this.previewLineCount = 1;
			this.customizationRowCount = 7;
			this.groupButtonSize = 11;
			this.indicatorWidth = 15;
			this.rowAsFooterCount = 0;
			this.dragExpandDelay = 1000;
			this.treeLineStyle = LineStyle.Percent50;
			this.viewStyles = new StyleHashTable(this);
			this.viewStylesInfo = CreateViewStylesInfo();
			this.bestFitVisibleOnly = false;
			this.treeListDisposing = false;
			this.mouseIn = false;
			this.styles = new ViewStyleHashtable();
			this.styles.CollectionChanged += new CollectionChangeEventHandler(OnStyleCollectionChanged);
			this.styles.IsNeedSerializeStyle += new CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
			this.viewOptions = ViewOptionsFlags.AutoWidth
				| ViewOptionsFlags.ShowButtons | ViewOptionsFlags.ShowColumns
				| ViewOptionsFlags.ShowHorzLines | ViewOptionsFlags.ShowIndicator
				| ViewOptionsFlags.ShowRoot | ViewOptionsFlags.ShowVertLines
				| ViewOptionsFlags.ShowFocusedFrame;
			this.behaviorOptions = BehaviorOptionsFlags.Editable | BehaviorOptionsFlags.MoveOnEdit
				| BehaviorOptionsFlags.ExpandNodeOnDrag | BehaviorOptionsFlags.ShowToolTips
				| BehaviorOptionsFlags.ResizeNodes | BehaviorOptionsFlags.AutoSelectAllInEditor
				| BehaviorOptionsFlags.AutoNodeHeight | BehaviorOptionsFlags.AutoChangeParent
				| BehaviorOptionsFlags.CloseEditorOnLostFocus | BehaviorOptionsFlags.KeepSelectedOnClick
				| BehaviorOptionsFlags.SmartMouseHover;
			this.printOptions = PrintOptionsFlags.PrintPageHeader | PrintOptionsFlags.PrintReportFooter
				| PrintOptionsFlags.PrintTree | PrintOptionsFlags.PrintTreeButtons
				| PrintOptionsFlags.PrintImages | PrintOptionsFlags.PrintHorzLines 
				| PrintOptionsFlags.PrintVertLines | PrintOptionsFlags.AutoWidth 
				| PrintOptionsFlags.AutoRowHeight;
			this.menuOptions = MenuOptionsFlags.EnableColumnMenu | MenuOptionsFlags.EnableFooterMenu;
			this.AllowDrop = IsSetOption(BehaviorOptionsFlags.DragNodes);
			this.SetUpControlStyles();
			this.SetUpViewStyles();
		}
		void SetUpControlStyles() {			
			// With UserPaint, DoubleBuffer and AllPaintingInWmPaint together, the control draws
			// everything itself during WM_PAINT into a back buffer and skips the separate
			// background erase, which avoids flicker.
			base.SetStyle(ControlStyles.UserPaint | ControlStyles.DoubleBuffer
				| ControlStyles.AllPaintingInWmPaint, true);
			// Lets BackColor be set to a colour with alpha below 255; Control otherwise rejects
			// such a colour.
			base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
		void SetUpViewStyles() {
			// The update lock batches the default-style restore and the viewStyles fill, so they
			// end in a single refresh.
			BeginUpdate();
			try {
				// Defaults are restored before viewStyles is filled, so the filled table reflects
				// the restored values.
				RestoreDefaultStyles();
				FillViewStyles(viewStyles);
			}
			finally {
				// Because EndUpdate is in finally, an exception while restoring or filling styles
				// cannot leave the update lock held.
				EndUpdate();
			}
		}
		protected override void Dispose(bool disposing) {
			// The flag is stored before any teardown, so code reached during disposal can check
			// TreeListDisposing.
			treeListDisposing = disposing;
			// The IsDisposed check stops a second Dispose(true) call from tearing down the helpers
			// again.
			if(disposing && !IsDisposed) {
				DestroyCustomization();
				// Assigning null through the CurrencyManager property also detaches the
				// PositionChanged and ItemChanged handlers from the old manager.
				Data.Dispose(); CurrencyManager = null;
				// Removing a newly created delegate works because delegates compare equal by
				// target and method.
				lookAndFeel.StyleChanged -= new EventHandler(OnLookAndFeel_StyleChanged);
				lookAndFeel.Dispose(); 
				this.styles.CollectionChanged -= new CollectionChangeEventHandler(OnStyleCollectionChanged);
				this.styles.IsNeedSerializeStyle -= new CheckIsNeedSerializeStyleEventHandler(OnCheckIsNeedSerializeStyle);
				this.styles.Clear();
				this.columns.CollectionChanged -= new CollectionChangeEventHandler(Columns_Changed);
				this.scrollInfo.VScroll.ValueChanged -= new EventHandler(OnVScroll);
				this.scrollInfo.HScroll.ValueChanged -= new EventHandler(OnHScroll);
				errorInfo.Changed -= new EventHandler(OnErrorInfo_Changed);
				errorInfo.ClearErrors();
				printer.Dispose(); viewInfo.Dispose(); 
				painter.Dispose(); handler.Dispose();
				autoHeights.Clear();
				viewStyles.Clear();
				// VisibleColumns is cleared before Columns, so the visible list never holds
				// columns that the main collection has already dropped.
				VisibleColumns.Clear(); Columns.Clear();
			}
			// The base class is always called, including when disposing is false and nothing above
			// has run.
			base.Dispose(disposing);
		}
		public static void About() { AboutSN.Show("XtraTreeList", typeof(TreeList), new int[] { 68, 69, 700, 710 }); }
		#region Data properties
		[ Category("Data"), DefaultValue(null), TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design")]
		public Object DataSource {
			get { return dataSource; }
			set {
				// Only a different object reference triggers a rebind. Assigning the same source
				// again does nothing.
				if(DataSource == value) return;
				dataSource = value;
				UpdateDataSource(IsInitialized);
			}
		}
		[ Category("Data"), DefaultValue(""), Localizable(true), 
		Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string DataMember {
			get { return dataMember; }
			set {
				// Null is turned into an empty string, so null and "" count as the same member and
				// do not trigger a rebind.
				if(value == null) value = String.Empty;
				if(DataMember == value) return;
				dataMember = value;
				UpdateDataSource(IsInitialized);
			}
		}
		 [DefaultValue(0), Category("Data"), Localizable(true), 
			 Editor("DevExpress.Utils.Editors.UIObjectEditor, DevExpress.Utils", typeof(System.Drawing.Design.UITypeEditor)), XtraSerializableProperty]
		public Object RootValue {
			get { return rootValue; }
			set { 
				// Null is replaced by a boxed 0, which matches the initial value. Unlike the other
				// data properties, this setter performs no equality check and starts no refresh.
				if(value == null) value = 0;
				rootValue = value; 
			}
		}
		[ Category("Appearance"), DefaultValue(null)]
		public ImageList StateImageList {
			get { return stateImageList; }
			set {
				if(StateImageList == value) return;
				// Changing an image list can change row geometry, so the cached view info is
				// flagged for restore before the layout is recalculated.
				stateImageList = value; viewInfo.RC.NeedsRestore = true; LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(null)]
		public ImageList SelectImageList {
			get { return selectImageList; }
			set {
				if(SelectImageList == value) return;
				selectImageList = value; viewInfo.RC.NeedsRestore = true; LayoutChanged();
			}
		}
		[ DefaultValue("ImageIndex"), Category("Data"), Localizable(true), 
			TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.Design"), XtraSerializableProperty]
		public string ImageIndexFieldName {
			get { return imageIndexFieldName; }
			set {
				// Null becomes an empty string. ServiceColumnChanged is told which service field
				// changed through the ServiceColumnEnum value, and the key and parent setters
				// below follow the same pattern.
				if(value == null) value = String.Empty;
				if(ImageIndexFieldName != value) {
					imageIndexFieldName = value;
					ServiceColumnChanged(ServiceColumnEnum.ImageIndexFieldName, ImageIndexFieldName);
				}
			}
		}
		[ DefaultValue("ID"), Category("Data"), Localizable(true), 
			TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.Design"), XtraSerializableProperty]
		public string KeyFieldName {
			get { return keyFieldName; }
			set {
				if(value == null) value = String.Empty;
				if(KeyFieldName != value) {
					keyFieldName = value;
					ServiceColumnChanged(ServiceColumnEnum.KeyFieldName, KeyFieldName);
				}
			}
		}
		[ DefaultValue("ParentID"), Category("Data"), Localizable(true), 
			TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.Design"), XtraSerializableProperty]
		public string ParentFieldName {
			get { return parentFieldName; }
			set {
				if(value == null) value = String.Empty;
				if(ParentFieldName != value) {
					parentFieldName = value;
					ServiceColumnChanged(ServiceColumnEnum.ParentFieldName, ParentFieldName);
				}
			}
		}
		[ DefaultValue(""), Category("Data"), Localizable(true), 
			TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.Design"), XtraSerializableProperty]
		public string PreviewFieldName {
			get { return previewFieldName; }
			set {
				if(value == null) value = String.Empty;
				if(PreviewFieldName != value) {
					previewFieldName = value;
					// Only the row information is recalculated and only the rows area is
					// repainted, which is narrower than a full LayoutChanged.
					viewInfo.CalcRowsInfo();
					Invalidate(viewInfo.ViewRects.Rows);
				}
			}
		}
		#endregion
		#region Appearance properties
		[ Category("Appearance"), DefaultValue(ViewOptionsFlags.AutoWidth
			 | ViewOptionsFlags.ShowButtons | ViewOptionsFlags.ShowColumns
			 | ViewOptionsFlags.ShowHorzLines | ViewOptionsFlags.ShowIndicator
			 | ViewOptionsFlags.ShowRoot | ViewOptionsFlags.ShowVertLines
			 | ViewOptionsFlags.ShowFocusedFrame), Localizable(true), XtraSerializableProperty,
		Editor(typeof(DevExpress.Utils.Editors.AttributesEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ViewOptionsFlags ViewOptions {
			get { return viewOptions; }
			set {
				if(ViewOptions == value) return;
				// XOR keeps just the bits that differ. For example, old ShowButtons|ShowRoot and
				// new ShowRoot|ShowIndicator give ShowButtons|ShowIndicator, which is one flag
				// turned off and one turned on. The XOR is computed before the field is assigned,
				// because afterwards both operands would be equal.
				ViewOptionsFlags changedFlags = ViewOptions ^ value;
				viewOptions = value;
				ViewOptionsChanged(changedFlags);
			}
		}
		[ Category("Behavior"), Localizable(true), XtraSerializableProperty, 
		DefaultValue(BehaviorOptionsFlags.Editable | BehaviorOptionsFlags.MoveOnEdit
			 | BehaviorOptionsFlags.ExpandNodeOnDrag | BehaviorOptionsFlags.ShowToolTips
			 | BehaviorOptionsFlags.ResizeNodes | BehaviorOptionsFlags.AutoSelectAllInEditor
			 | BehaviorOptionsFlags.AutoNodeHeight | BehaviorOptionsFlags.AutoChangeParent
			 | BehaviorOptionsFlags.CloseEditorOnLostFocus | BehaviorOptionsFlags.KeepSelectedOnClick
			 | BehaviorOptionsFlags.SmartMouseHover),
		Editor(typeof(DevExpress.Utils.Editors.AttributesEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public BehaviorOptionsFlags BehaviorOptions {
			get { return behaviorOptions; }
			set {
				if(BehaviorOptions == value) return;
				// This uses the same XOR of old and new flags, so BehaviorOptionsChanged receives
				// only the options that were toggled.
				BehaviorOptionsFlags changedFlags = BehaviorOptions ^ value;
				behaviorOptions = value;
				BehaviorOptionsChanged(changedFlags);
			}
		}
		[ Category("Printing"), DefaultValue(PrintOptionsFlags.PrintPageHeader | PrintOptionsFlags.PrintReportFooter
			| PrintOptionsFlags.PrintTree | PrintOptionsFlags.PrintTreeButtons
			| PrintOptionsFlags.PrintImages | PrintOptionsFlags.PrintHorzLines 
			| PrintOptionsFlags.PrintVertLines | PrintOptionsFlags.AutoWidth 
			| PrintOptionsFlags.AutoRowHeight), Localizable(true), XtraSerializableProperty,
		Editor(typeof(DevExpress.Utils.Editors.AttributesEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public PrintOptionsFlags PrintOptions {
			get { return printOptions; }
			set {
				if(PrintOptions == value) return;
				PrintOptionsFlags changedFlags = PrintOptions ^ value;
				printOptions = value;
				PrintOptionsChanged(changedFlags);
			}
		}
		[ Category("Behavior"), DefaultValue(MenuOptionsFlags.EnableColumnMenu | MenuOptionsFlags.EnableFooterMenu), Localizable(true), 
			XtraSerializableProperty, Editor(typeof(DevExpress.Utils.Editors.AttributesEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public MenuOptionsFlags MenuOptions {
			get { return menuOptions; }
			set {
				if(MenuOptions == value) return;
				// No refresh follows, because menu flags are read through IsSetOption only when
				// they are needed.
				menuOptions = value;
			}
		}
		[ Category("Appearance"), DefaultValue(BorderStyles.Default), XtraSerializableProperty]
		public BorderStyles BorderStyle {
			get { return borderStyle; }
			set {
				if(BorderStyle == value) return;
				borderStyle = value; LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(ShowButtonModeEnum.ShowForFocusedCell), XtraSerializableProperty, Localizable(true)]
		public ShowButtonModeEnum ShowButtonMode {
			get { return showButtonMode; }
			set {
				if(ShowButtonMode == value) return;
				showButtonMode = value; LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(11), XtraSerializableProperty, Localizable(true)]
		public int GroupButtonSize {
			get { return groupButtonSize; }
			set {
				if(value < 5) value = 5;
				// The floor of 5 is applied first and then the cap at LevelWidth. For example, 3
				// becomes 5, and 20 with a LevelWidth of 18 becomes 18. If LevelWidth is below 5,
				// the cap wins.
				if(value > viewInfo.ViewRects.LevelWidth) value = viewInfo.ViewRects.LevelWidth;
				if(GroupButtonSize == value) return;
				groupButtonSize = value;
				this.viewInfo.RC.NeedsRestore = true;
				LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(15), XtraSerializableProperty]
		public virtual int IndicatorWidth {
			get { return indicatorWidth; }
			set {
				// Values below 4 are raised to 4. There is no upper bound.
				if(value < 4) value = 4;
				if(IndicatorWidth == value) return;
				indicatorWidth = value; LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(1), Localizable(true), XtraSerializableProperty]
		public int PreviewLineCount {
			get { return previewLineCount; }
			set {
				// The value is clamped to the range 1 to 10. For example, 0 becomes 1 and 25
				// becomes 10.
				if(value < 1) value = 1;
				if(value > 10) value = 10;
				if(PreviewLineCount == value) return;
				previewLineCount = value;
				LayoutChanged();
			}
		}
		[ Category("Appearance"), DefaultValue(7), Localizable(true), XtraSerializableProperty]
		public int CustomizationRowCount {
			get { return customizationRowCount; }
			set {
				// The value is clamped to the range 3 to 30, and an open customization form is
				// resized to match.
				if(value < 3) value = 3;
				if(value > 30) value = 30;
				if(customizationRowCount == value) return;
				customizationRowCount = value;
				if(CustomizationForm != null) CustomizationForm.UpdateSize();
			}
		}
		[ Category("Appearance"), DefaultValue(-1), Localizable(true), XtraSerializableProperty]
		public int RowHeight {
			get { return rowHeight; }
			set {
				// -1 is kept as a distinct value. Every other value below 8 becomes 8, so 0, 5 and
				// -5 all become 8.
				if(value < 8 && value != -1) value = 8;
				if(rowHeight != value) {
					rowHeight = value;
					viewInfo.RC.NeedsRestore = true;
					LayoutChanged();
				}
			}
		}
		[ Category("Appearance"), DefaultValue(-1), Localizable(true), XtraSerializableProperty]
		public int ColumnPanelRowHeight {
			get { return columnPanelRowHeight; }
			set {
				// Any value below -1 collapses to -1, for example -7 becomes -1. Values of zero
				// and above are stored as given.
				if(value < -1) value = -1;
				if(ColumnPanelRowHeight == value) return;
				columnPanelRowHeight = value;
				this.viewInfo.RC.NeedsRestore = true;
				LayoutChanged();
			}
		}
		[ Category("Behavior"), DefaultValue(1000), Localizable(true), XtraSerializableProperty]
		public int DragExpandDelay {
			get { return dragExpandDelay; }
			set {
				// The value is clamped to the range 5 to 4000. It is stored without an equality
				// check and without a refresh.
				if(value < 5) value = 5;
				if(value > 4000) value = 4000;
				dragExpandDelay = value;
			}
		}
		#endregion
		#region Objects
		[Browsable(false)]
		public TreeListCustomizationForm CustomizationForm { get { return customizationForm; } }
		[Browsable(false)]
		public TreeListNodesIterator NodesIterator { get { return nodesIterator; } }
		[Browsable(false)]
		public DevExpress.XtraTreeList.Painter.TreeListPainter Painter { get { return painter; } }
		[Browsable(false)]
		public TreeListState State { get { return handler.State; } }
		/// <summary>
		/// This returns true when any bit of option is set, so a combined mask passes if just one
		/// of its flags is on.
		/// </summary>
		public bool IsSetOption(PrintOptionsFlags option) { return (PrintOptions & option) != 0; }
		public bool IsSetOption(MenuOptionsFlags option) { return (MenuOptions & option) != 0; }
		#endregion
		[Browsable(false)]
		public bool IsUnboundMode { get { return Data.IsUnboundMode; } }
		[Browsable(false)]
		public virtual bool CanShowEditor {
			get {
				// The cheap state, option and range checks run first, so the ShowingEditor event
				// is raised only when editing is otherwise possible, and a handler can still
				// cancel it.
				if((State != TreeListState.Normal) && (State != TreeListState.NodePressed)) return false;
				if(!IsSetOption(BehaviorOptionsFlags.Editable)) return false;
				// The focused row must lie in 0 to RowCount-1 and the focused cell in 0 to
				// VisibleColumnCount-1. A FocusedRowIndex of -1 (no focus) fails this check.
				if((FocusedRowIndex < 0) || (FocusedRowIndex > RowCount - 1) || (FocusedCellIndex < 0) || (FocusedCellIndex > VisibleColumnCount - 1)) return false;
				bool cancel = false;
				RaiseShowingEditor(ref cancel);
				if(cancel) return false;
				return true;
			}
		}
		[ Category("Behavior"), DefaultValue(false), Localizable(true), XtraSerializableProperty]
		public bool BestFitVisibleOnly {
			get { return bestFitVisibleOnly; }
			set { bestFitVisibleOnly = value; }
		}
		[Browsable(false)]
		public bool TreeListDisposing { get { return treeListDisposing; } }
		[Browsable(false)]
		public TreeListMultiSelection Selection { get { return selection; } }
		bool ShouldSerializeLookAndFeel() { return LookAndFeel.ShouldSerialize(); }
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		[ Category("Layout"), DefaultValue(ScrollVisibility.Auto), XtraSerializableProperty, Localizable(true)]
		public ScrollVisibility HorzScrollVisibility {
			get { return horzScrollVisibility; }
			set {
				if(HorzScrollVisibility == value) return;
				horzScrollVisibility = value;
				LayoutChanged();
			}
		}
		[ Category("Layout"), DefaultValue(ScrollVisibility.Auto), XtraSerializableProperty, Localizable(true)]
		public ScrollVisibility VertScrollVisibility {
			get { return vertScrollVisibility; }
			set {
				if(VertScrollVisibility == value) return;
				vertScrollVisibility = value;
				LayoutChanged();
			}
		}
		[Browsable(false)]
		public int SortedColumnCount { 
			get {
				// While lockSort is non-zero, SortedColumns may not match the columns, so the
				// count is taken directly from columns whose SortOrder is not None.
				if(lockSort == 0) return SortedColumns.Count;
				int res = 0;
				foreach(TreeListColumn column in Columns) {
					if(column.SortOrder != SortOrder.None) res++;
				}
				return res;
			}
		}
		protected internal TreeListData Data {
			get { return data; }
			set {
				// The previous data object is disposed before it is replaced, so the control owns
				// whichever TreeListData it holds.
				if(Data != null) Data.Dispose();
				data = value;
			}
		}
		protected CurrencyManager CurrencyManager {
			get { return currencyManager; }
			set {
				if(CurrencyManager == value) return;
				// Handlers are detached from the old manager before they are attached to the new
				// one, so only the current manager can reach CurrencyManager_PositionChanged and
				// CurrencyManager_ItemChanged.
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public TreeListNode FocusedNode { 
			get { 
				// The focused node is resolved lazily from FocusedRowIndex and cached in the field
				// until something else clears it.
				if(focusedNode == null && FocusedRowIndex != -1) focusedNode = GetNodeByVisibleIndex(FocusedRowIndex);
				return focusedNode;
			}
			set {
				if(FocusedNode == value) return;
				SetFocusedNode(value);
			}
		}
		protected int Position {
			// -1 means either that there is no currency manager or that the manager has no current
			// item.
			get { return (CurrencyManager == null) ? -1 : CurrencyManager.Position; }
			set {
				if(CurrencyManager == null) return;
				if(value < -1) value = -1;
				// The value is clamped to -1 through Count-1. With an empty list, Count-1 is -1,
				// so any value ends as -1.
				if(value > CurrencyManager.List.Count - 1) value = CurrencyManager.List.Count - 1;
				CurrencyManager.Position = value;
			}
		}
		internal ScrollInfo ScrollInfo { get { return scrollInfo; } }
		internal bool IsCellPrinting { get { return printer != null && printer.isPrinting; } }		
		[Browsable(false)]
		public virtual bool HasFocus {
			get { 
				// A non-zero InternalFocusLock counts as focus even when the control does not
				// contain it. Failing that, the control has focus when the active editor holds it.
				if(ContainsFocus || ContainerHelper.InternalFocusLock != 0) return true;  
				return ActiveEditor != null && ActiveEditor.EditorContainsFocus;
			}
		}
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int LeftCoord {
			get { return leftCoord; }
			set {
				// The cap at ColumnTotalWidth is applied before the floor at 0. For example, 500
				// with a total width of 300 becomes 300, and -20 becomes 0.
				if(value > viewInfo.ViewRects.ColumnTotalWidth) value = viewInfo.ViewRects.ColumnTotalWidth;
				if(value < 0) value = 0;
				if(LeftCoord == value) return;
				leftCoord = value; DoLeftCoordChanged();
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int TopVisibleNodeIndex {
			get { return topVisibleNodeIndex; }
			set {
				// The cap at RowCount-1 is applied before the floor at 0. With no rows, any value
				// becomes -1 and then 0, so the index is never negative.
				if(value >= RowCount) value = RowCount - 1;
				if(value < 0) value = 0;
				if(value == TopVisibleNodeIndex) return;
				InternalSetTopVisibleNodeIndex(value);
			}
		}
	}
}
