/*
 * Describes one tree list column: the data field it shows, its widths, visible position, sort
 * order, summaries, editor, format and appearances, and reports each change to the owning tree
 * list. The owner is reached through the internal columns collection. While that collection is
 * null, setters only store values and skip every notification. Content changes go through Changed,
 * which calls TreeList.InternalColumnChanged unless the tree list is loading. Width, visibility,
 * sort, field and unbound-type changes call their own tree list methods, and appearance and format
 * changes only trigger a repaint. Options and OptionsColumn share one state: the flags are
 * converted to and from the options object on each access.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns {
	/// <summary>
	/// A column of the tree list: the field it shows, its place among the visible columns, its
	/// width, sort order, summaries and options. Both the old Options flags and the newer
	/// OptionsColumn object are live: each reads and writes the other.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class TreeListColumn : Component {
		/// <summary>
		/// The owning collection. It is null until the column is added, and TreeList, Changed and
		/// every other notification resolve through it.
		/// </summary>
		internal TreeListColumnCollection columns;
		/// <summary>
		/// The value -1 means "not known" or "none". absoluteIndex is filled lazily from the
		/// collection, visibleIndex -1 hides the column, and columnHandle -1 means no data field is
		/// matched.
		/// </summary>
		internal int absoluteIndex = -1, visibleIndex = -1, columnHandle = -1;
		internal SortOrder sortOrder = SortOrder.None;
		internal int width = 75;
		/// <summary>
		/// visibleWidth is the width actually drawn. The tree list can set it apart from width
		/// through SetVisibleWidth, and any Width assignment resets it to width.
		/// </summary>
		int visibleWidth = 75, minWidth = 20, imageIndex = -1;
		string fieldName = string.Empty, caption = string.Empty, name = string.Empty, styleName = string.Empty;
		string summaryFooterStrFormat = string.Empty, rowFooterSummaryStrFormat = string.Empty;
		SummaryItemType summaryFooter = SummaryItemType.None, rowFooterSummary = SummaryItemType.None;
		bool allNodesSummary, allowIncrementalSearch = true;
		RepositoryItem columnEdit;
		TreeListOptionsColumn optionsColumn;
		ColumnFormatInfo format;
		AppearanceObject appearanceCell = new AppearanceObject("Cell"), appearanceHeader = new AppearanceObject("Header");
		UnboundColumnType unboundType = UnboundColumnType.Bound;
		ViewStyle style;
		object tag;

		/// <summary>
		/// Subscribes to the options and appearance Changed events so that edits made through those
		/// objects reach the tree list. The format object gets a back reference so it can repaint
		/// the owner.
		/// </summary>
		public TreeListColumn() {
			optionsColumn = new TreeListOptionsColumn();
			optionsColumn.Changed += new DevExpress.Utils.Controls.BaseOptionChangedEventHandler(OnOptionsChanged);
			format = new ColumnFormatInfo(this);
			appearanceCell.Changed += new EventHandler(OnAppearanceChanged);
			appearanceHeader.Changed += new EventHandler(OnAppearanceChanged);
		}
		[Browsable(false)]
		public TreeList TreeList { get { return columns == null ? null : columns.TreeList; } }
		[XtraSerializableProperty, DefaultValue("")]
		public string Name { get { return Site != null ? Site.Name : name; } set { name = value == null ? string.Empty : value; } }
		[XtraSerializableProperty, DefaultValue("")]
		public string FieldName {
			get { return fieldName; }
			// Null becomes empty, and an unchanged value returns at once. On a real change the
			// tree list first rematches the column handle for the new field, so ColumnType and
			// cell reads follow the new field before Changed fires.
			set {
				if(value == null) value = string.Empty;
				if(fieldName == value) return;
				fieldName = value;
				if(TreeList != null) { TreeList.SetColumnHandle(this); Changed(); }
			}
		}
		[XtraSerializableProperty, DefaultValue(""), Localizable(true)]
		public string Caption { get { return caption; } set { caption = value == null ? string.Empty : value; Changed(); } }
		/// <summary>
		/// An empty caption falls back to the field name. For example, caption "" with field
		/// "Price" gives "Price".
		/// </summary>
		public string GetCaption() { return caption.Length > 0 ? caption : fieldName; }
		[XtraSerializableProperty, DefaultValue(75)]
		public int Width {
			get { return width; }
			// Values below MinWidth are raised to it; for example, with MinWidth 20, setting 5
			// stores 20. The tree list hears about it through InternalColumnWidthChanged, not
			// Changed.
			set {
				if(value < MinWidth) value = MinWidth;
				if(width == value) return;
				width = value;
				visibleWidth = value;
				if(TreeList != null) TreeList.InternalColumnWidthChanged(this);
			}
		}
		[Browsable(false)]
		public int VisibleWidth { get { return visibleWidth; } }
		/// <summary>
		/// Both of these write without the MinWidth clamp and without notifying anyone.
		/// </summary>
		internal void SetVisibleWidth(int value) { visibleWidth = value; }
		internal void SetWidthCore(int value) { width = value; visibleWidth = value; }
		/// <summary>
		/// MinWidth is never below 2. Raising it above the current width goes through the Width
		/// setter, so the tree list is told; for example, width 75 and MinWidth 100 give Width 100.
		/// </summary>
		[DefaultValue(20)]
		public int MinWidth { get { return minWidth; } set { minWidth = Math.Max(2, value); if(width < minWidth) Width = minWidth; } }
		/// <summary>The place among the shown columns; -1 hides the column.</summary>
		[XtraSerializableProperty, DefaultValue(-1)]
		public int VisibleIndex {
			get { return visibleIndex; }
			// Values below -1 become -1. The new index is stored before
			// OnColumnVisibleIndexChanged receives the old one, so the tree list sees both
			// positions.
			set {
				if(value < -1) value = -1;
				if(visibleIndex == value) return;
				TreeList tl = TreeList;
				int old = visibleIndex;
				visibleIndex = value;
				if(tl == null) return;
				tl.OnColumnVisibleIndexChanged(this, old);
			}
		}
		/// <summary>
		/// Showing a column places it after the visible ones: with 3 visible columns it gets index
		/// 3, and with no tree list it gets 0. Hiding sets -1.
		/// </summary>
		[Browsable(false)]
		public bool Visible { get { return visibleIndex >= 0; } set { if(value == Visible) return; VisibleIndex = value ? (TreeList == null ? 0 : TreeList.VisibleColumnCount) : -1; } }
		[Browsable(false)]
		public int AbsoluteIndex {
			// The index is cached on first read from the collection's IndexOf. The setter only
			// asks the collection to move the column.
			get {
				if(absoluteIndex < 0 && columns != null) absoluteIndex = columns.IndexOf(this);
				return absoluteIndex;
			}
			set { if(columns != null) columns.SetItemIndex(this, value); }
		}
		[Browsable(false)]
		public int ColumnHandle { get { return columnHandle; } }
		internal void SetColumnHandle(int handle) { columnHandle = handle; }
		[XtraSerializableProperty, DefaultValue(SortOrder.None)]
		public SortOrder SortOrder {
			get { return sortOrder; }
			// During tree list loading the order is only stored, with no sort notification.
			set {
				if(sortOrder == value) return;
				sortOrder = value;
				if(TreeList != null && !TreeList.IsLoading) TreeList.InternalColumnSortChanged(this);
			}
		}
		/// <summary>
		/// SortIndex is the column's position in TreeList.SortedColumns, or -1 when the column is
		/// not sorted or has no tree list.
		/// </summary>
		[Browsable(false)]
		public int SortIndex { get { return TreeList == null ? -1 : TreeList.SortedColumns.IndexOf(this); } }
		/// <summary>
		/// OptionsColumn holds the state. The Options flags are rebuilt from it on each read, and
		/// assigning flags rewrites it, which fires its Changed event and so this column's Changed.
		/// </summary>
		public TreeListOptionsColumn OptionsColumn { get { return optionsColumn; } }
		/// <summary>The old flags, read from and written to OptionsColumn.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColumnOptions Options { get { return optionsColumn.ConvertToFlags(); } set { optionsColumn.ConvertFromFlags(value); } }
		/// <summary>
		/// True when any bit of the given option value is set in the current flags.
		/// </summary>
		internal bool IsOption(ColumnOptions option) { return (Options & option) != 0; }
		[Browsable(false)]
		public bool ReadOnly { get { return optionsColumn.ReadOnly; } }
		[DefaultValue(null)]
		public RepositoryItem ColumnEdit { get { return columnEdit; } set { if(columnEdit == value) return; columnEdit = value; Changed(); } }
		[Browsable(false)]
		public Type ColumnType {
			// Uses the bound field's type when the column has a handle and the data reports a
			// type. Otherwise it maps UnboundType; a bound column without a data type gets object.
			get {
				TreeList tl = TreeList;
				if(tl != null && columnHandle >= 0) { Type t = tl.Data.GetColumnType(columnHandle); if(t != null) return t; }
				return UnboundTypeToType(unboundType);
			}
		}
		internal static Type UnboundTypeToType(UnboundColumnType t) {
			// For example, Decimal maps to decimal, while Bound or any unlisted value maps to
			// object.
			switch(t) {
				case UnboundColumnType.Integer: return typeof(int);
				case UnboundColumnType.Decimal: return typeof(decimal);
				case UnboundColumnType.DateTime: return typeof(DateTime);
				case UnboundColumnType.Boolean: return typeof(bool);
				case UnboundColumnType.String: return typeof(string);
			}
			return typeof(object);
		}
		[DefaultValue(UnboundColumnType.Bound)]
		public UnboundColumnType UnboundType { get { return unboundType; } set { unboundType = value; if(TreeList != null) TreeList.OnColumnUnboundChanged(this); } }
		public FormatInfo Format { get { return format; } }
		[XtraSerializableProperty, DefaultValue(SummaryItemType.None)]
		public SummaryItemType SummaryFooter { get { return summaryFooter; } set { summaryFooter = value; Changed(); } }
		[XtraSerializableProperty, DefaultValue("")]
		public string SummaryFooterStrFormat { get { return summaryFooterStrFormat; } set { summaryFooterStrFormat = value == null ? string.Empty : value; Changed(); } }
		[XtraSerializableProperty, DefaultValue(SummaryItemType.None)]
		public SummaryItemType RowFooterSummary { get { return rowFooterSummary; } set { rowFooterSummary = value; Changed(); } }
		[XtraSerializableProperty, DefaultValue("")]
		public string RowFooterSummaryStrFormat { get { return rowFooterSummaryStrFormat; } set { rowFooterSummaryStrFormat = value == null ? string.Empty : value; Changed(); } }
		[DefaultValue(false)]
		public bool AllNodesSummary { get { return allNodesSummary; } set { allNodesSummary = value; Changed(); } }
		[DefaultValue(true)]
		public bool AllowIncrementalSearch { get { return allowIncrementalSearch; } set { allowIncrementalSearch = value; } }
		public AppearanceObject AppearanceCell { get { return appearanceCell; } }
		public AppearanceObject AppearanceHeader { get { return appearanceHeader; } }
		/// <summary>The old cell style: a style of its own, or the tree list style named by StyleName.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewStyle Style {
			// The column's own style wins, then the tree list style named by StyleName, then null.
			get {
				if(style != null) return style;
				if(styleName.Length > 0 && TreeList != null) return TreeList.Styles[styleName];
				return null;
			}
			// A non-null style is copied into AppearanceCell. Assigning null leaves AppearanceCell
			// as it is.
			set { style = value; if(value != null) AppearanceConverter.ConvertAppearance(value, appearanceCell); Changed(); }
		}
		/// <summary>
		/// Converts from the resolved Style, so a column with its own style copies that style, not
		/// the named one.
		/// </summary>
		[DefaultValue("")]
		public string StyleName { get { return styleName; } set { styleName = value == null ? string.Empty : value; if(Style != null) AppearanceConverter.ConvertAppearance(Style, appearanceCell); Changed(); } }
		[DefaultValue(-1)]
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Changed(); } }
		[DefaultValue(null)]
		public object Tag { get { return tag; } set { tag = value; } }
		/// <summary>
		/// Goes through the Width setter, so the MinWidth clamp and the width notification apply.
		/// </summary>
		public void BestFit() { if(TreeList != null) Width = TreeList.CalcColumnBestWidth(this); }
		/// <summary>
		/// Copies fields directly, bypassing setters, so the target's tree list is not notified.
		/// The owner, handle, absolute index, tag and incremental-search flag are not copied.
		/// Options, format and appearances are assigned into the target's existing objects, so its
		/// event subscriptions stay.
		/// </summary>
		public virtual void AssignTo(TreeListColumn column) {
			column.fieldName = fieldName; column.caption = caption; column.name = name; column.width = width; column.visibleWidth = visibleWidth;
			column.minWidth = minWidth; column.visibleIndex = visibleIndex; column.sortOrder = sortOrder; column.imageIndex = imageIndex;
			column.summaryFooter = summaryFooter; column.summaryFooterStrFormat = summaryFooterStrFormat; column.rowFooterSummary = rowFooterSummary;
			column.rowFooterSummaryStrFormat = rowFooterSummaryStrFormat; column.allNodesSummary = allNodesSummary; column.columnEdit = columnEdit;
			column.styleName = styleName; column.style = style; column.unboundType = unboundType;
			column.optionsColumn.Assign(optionsColumn);
			column.format.Assign(format);
			column.appearanceCell.Assign(appearanceCell); column.appearanceHeader.Assign(appearanceHeader);
		}
		void OnOptionsChanged(object sender, DevExpress.Utils.Controls.BaseOptionChangedEventArgs e) { Changed(); }
		/// <summary>
		/// Appearance changes only need a repaint, not a column update.
		/// </summary>
		void OnAppearanceChanged(object sender, EventArgs e) { if(TreeList != null && !TreeList.IsLoading) TreeList.Invalidate(); }
		protected void Changed() { if(TreeList != null && !TreeList.IsLoading) TreeList.InternalColumnChanged(this); }
		protected override void Dispose(bool disposing) {
			// The owner is cleared before removal, so TreeList returns null and notifications
			// raised during Remove are skipped.
			if(disposing && columns != null) { TreeListColumnCollection c = columns; columns = null; if(c.IndexOf(this) >= 0) c.Remove(this); }
			base.Dispose(disposing);
		}
		public override string ToString() { return GetCaption(); }

		/// <summary>The display format of a column: follows the column's value type until a format is set.</summary>
		public class ColumnFormatInfo : FormatInfo {
			TreeListColumn column;
			public ColumnFormatInfo(TreeListColumn column) { this.column = column; }
			/// <summary>
			/// Acts only while no format is set. A DateTime type gets the short date pattern "d",
			/// and any other type leaves the format empty.
			/// </summary>
			public void ApplyColumnType(Type type) {
				if(!IsEmpty || type == null) return;
				if(type == typeof(DateTime)) { FormatType = FormatType.DateTime; FormatString = "d"; }
			}
			/// <summary>
			/// Format edits repaint the owning tree list unless it is loading.
			/// </summary>
			protected override void OnChanged() { base.OnChanged(); if(column.TreeList != null && !column.TreeList.IsLoading) column.TreeList.Invalidate(); }
		}
	}
}
