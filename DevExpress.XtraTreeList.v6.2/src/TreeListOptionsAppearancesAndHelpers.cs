/*
 * Option sets for behavior and printing, the named appearance collections, the node selection,
 * editor event wiring and scroll-bar layout for the tree list. The option setters go through Set,
 * so a change notice fires only when a value really changes. Both option sets convert to and from
 * the old bit flags, and Assign copies options through that flag round trip. Appearances are
 * registered by name and combined with a static table of default colors. AppearanceConverter
 * copies old ViewStyles into these appearances by matching names. The selection list notifies and
 * repaints the tree list after public changes, and ScrollInfo clamps the scroll values and places
 * both bars along the client edges.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList {
	public class BaseTreeListOptions : BaseOptions {
		/// <summary>
		/// Equal values return early, so BooleanChanged fires only on a real change and carries the
		/// new value and the option's name.
		/// </summary>
		protected void Set(ref bool field, bool value, string name) {
			if(field == value) return;
			field = value;
			BooleanChanged(name, value);
		}
	}

	/// <summary>How the tree list reacts to the user; the old BehaviorOptionsFlags map onto these both ways.</summary>
	public class TreeListOptionsBehavior : BaseTreeListOptions {
		/// <summary>
		/// Each initializer matches the DefaultValue attribute on the property below it.
		/// </summary>
		bool editable = true, moveOnEdit = true, populateServiceColumns, dragNodes, expandNodeOnDrag = true, showToolTips = true, resizeNodes = true,
			autoSelectAllInEditor = true, immediateEditor = true, autoNodeHeight = true, canCloneNodesOnDrop, autoChangeParent = true, useTabKey,
			enterMovesNextColumn, autoMoveRowFocus, closeEditorOnLostFocus = true, keepSelectedOnClick = true, smartMouseHover = true,
			autoFocusNewNode, autoPopulateColumns = true, allowIncrementalSearch;
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool Editable { get { return editable; } set { Set(ref editable, value, "Editable"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool MoveOnEdit { get { return moveOnEdit; } set { Set(ref moveOnEdit, value, "MoveOnEdit"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PopulateServiceColumns { get { return populateServiceColumns; } set { Set(ref populateServiceColumns, value, "PopulateServiceColumns"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool DragNodes { get { return dragNodes; } set { Set(ref dragNodes, value, "DragNodes"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool ExpandNodeOnDrag { get { return expandNodeOnDrag; } set { Set(ref expandNodeOnDrag, value, "ExpandNodeOnDrag"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool ShowToolTips { get { return showToolTips; } set { Set(ref showToolTips, value, "ShowToolTips"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool ResizeNodes { get { return resizeNodes; } set { Set(ref resizeNodes, value, "ResizeNodes"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoSelectAllInEditor { get { return autoSelectAllInEditor; } set { Set(ref autoSelectAllInEditor, value, "AutoSelectAllInEditor"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool ImmediateEditor { get { return immediateEditor; } set { Set(ref immediateEditor, value, "ImmediateEditor"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoNodeHeight { get { return autoNodeHeight; } set { Set(ref autoNodeHeight, value, "AutoNodeHeight"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool CanCloneNodesOnDrop { get { return canCloneNodesOnDrop; } set { Set(ref canCloneNodesOnDrop, value, "CanCloneNodesOnDrop"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoChangeParent { get { return autoChangeParent; } set { Set(ref autoChangeParent, value, "AutoChangeParent"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool UseTabKey { get { return useTabKey; } set { Set(ref useTabKey, value, "UseTabKey"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool EnterMovesNextColumn { get { return enterMovesNextColumn; } set { Set(ref enterMovesNextColumn, value, "EnterMovesNextColumn"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool AutoMoveRowFocus { get { return autoMoveRowFocus; } set { Set(ref autoMoveRowFocus, value, "AutoMoveRowFocus"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool CloseEditorOnLostFocus { get { return closeEditorOnLostFocus; } set { Set(ref closeEditorOnLostFocus, value, "CloseEditorOnLostFocus"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool KeepSelectedOnClick { get { return keepSelectedOnClick; } set { Set(ref keepSelectedOnClick, value, "KeepSelectedOnClick"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool SmartMouseHover { get { return smartMouseHover; } set { Set(ref smartMouseHover, value, "SmartMouseHover"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool AutoFocusNewNode { get { return autoFocusNewNode; } set { Set(ref autoFocusNewNode, value, "AutoFocusNewNode"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoPopulateColumns { get { return autoPopulateColumns; } set { Set(ref autoPopulateColumns, value, "AutoPopulateColumns"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool AllowIncrementalSearch { get { return allowIncrementalSearch; } set { Set(ref allowIncrementalSearch, value, "AllowIncrementalSearch"); } }
		public override void Assign(BaseOptions options) {
			BeginUpdate();
			try {
				// The base part is copied first. All writes fall inside one BeginUpdate/EndUpdate
				// batch.
				base.Assign(options);
				TreeListOptionsBehavior o = options as TreeListOptionsBehavior;
				// For a source of another options type, only the base part is copied. The early
				// return still runs the finally block, so EndUpdate is never skipped.
				if(o == null) return;
				// Copies most options in one step: the source's fields become flags, and those
				// flags are read back into this object's fields.
				ConvertFromFlags(o.ConvertToFlags());
				// autoFocusNewNode has no flag, and ConvertToFlags writes no AutoPopulateColumns
				// bit while ConvertFromFlags ORs in the current value. Without these direct
				// copies, both options would keep the target's own setting. allowIncrementalSearch
				// and immediateEditor are set once more to the source's values.
				autoFocusNewNode = o.autoFocusNewNode; autoPopulateColumns = o.autoPopulateColumns; allowIncrementalSearch = o.allowIncrementalSearch; immediateEditor = o.immediateEditor;
			}
			finally { EndUpdate(); }
		}
		/// <summary>Each option reads its own bit of the old flags; a bit not set turns the option off.</summary>
		internal void ConvertFromFlags(BehaviorOptionsFlags flags) {
			// Fields are written directly rather than through Set, so BooleanChanged is not raised
			// for each option. The whole batch sits between BeginUpdate and EndUpdate.
			BeginUpdate();
			try {
				editable = (flags & BehaviorOptionsFlags.Editable) != 0;
				moveOnEdit = (flags & BehaviorOptionsFlags.MoveOnEdit) != 0;
				populateServiceColumns = (flags & BehaviorOptionsFlags.PopulateServiceColumns) != 0;
				// Either old bit turns dragging on. A flag set that holds only DragRows still
				// gives dragNodes true.
				dragNodes = (flags & (BehaviorOptionsFlags.DragNodes | BehaviorOptionsFlags.DragRows)) != 0;
				expandNodeOnDrag = (flags & BehaviorOptionsFlags.ExpandNodeOnDrag) != 0;
				showToolTips = (flags & BehaviorOptionsFlags.ShowToolTips) != 0;
				resizeNodes = (flags & BehaviorOptionsFlags.ResizeNodes) != 0;
				autoSelectAllInEditor = (flags & BehaviorOptionsFlags.AutoSelectAllInEditor) != 0;
				// Inverted mapping: immediateEditor is true only when the MouseUpEditorActivation
				// bit is clear.
				immediateEditor = (flags & BehaviorOptionsFlags.MouseUpEditorActivation) == 0;
				autoNodeHeight = (flags & BehaviorOptionsFlags.AutoNodeHeight) != 0;
				canCloneNodesOnDrop = (flags & BehaviorOptionsFlags.CanCloneNodesOnDrop) != 0;
				autoChangeParent = (flags & BehaviorOptionsFlags.AutoChangeParent) != 0;
				useTabKey = (flags & BehaviorOptionsFlags.UseTabKey) != 0;
				enterMovesNextColumn = (flags & BehaviorOptionsFlags.EnterMovesNextColumn) != 0;
				autoMoveRowFocus = (flags & BehaviorOptionsFlags.AutoMoveRowFocus) != 0;
				closeEditorOnLostFocus = (flags & BehaviorOptionsFlags.CloseEditorOnLostFocus) != 0;
				keepSelectedOnClick = (flags & BehaviorOptionsFlags.KeepSelectedOnClick) != 0;
				smartMouseHover = (flags & BehaviorOptionsFlags.SmartMouseHover) != 0;
				allowIncrementalSearch = (flags & BehaviorOptionsFlags.AllowIncrementalSearch) != 0;
				// ORed with the current value: the bit can switch the option on, but when the bit
				// is absent the current setting stays, unlike the other options here.
				// autoFocusNewNode is not touched by this method.
				autoPopulateColumns = (flags & BehaviorOptionsFlags.AutoPopulateColumns) != 0 || autoPopulateColumns;
			}
			finally { EndUpdate(); }
		}
		/// <summary>All flags that have an option here.</summary>
		internal BehaviorOptionsFlags ConvertToFlagsMask() {
			// Holds both drag bits because ConvertFromFlags reads either one. It also holds
			// MouseUpEditorActivation, which stands for immediateEditor in inverted form.
			return BehaviorOptionsFlags.Editable | BehaviorOptionsFlags.MoveOnEdit | BehaviorOptionsFlags.PopulateServiceColumns | BehaviorOptionsFlags.DragNodes
				| BehaviorOptionsFlags.DragRows | BehaviorOptionsFlags.ExpandNodeOnDrag | BehaviorOptionsFlags.ShowToolTips | BehaviorOptionsFlags.ResizeNodes
				| BehaviorOptionsFlags.AutoSelectAllInEditor | BehaviorOptionsFlags.MouseUpEditorActivation | BehaviorOptionsFlags.AutoNodeHeight
				| BehaviorOptionsFlags.CanCloneNodesOnDrop | BehaviorOptionsFlags.AutoChangeParent | BehaviorOptionsFlags.UseTabKey | BehaviorOptionsFlags.EnterMovesNextColumn
				| BehaviorOptionsFlags.AutoMoveRowFocus | BehaviorOptionsFlags.CloseEditorOnLostFocus | BehaviorOptionsFlags.KeepSelectedOnClick
				| BehaviorOptionsFlags.SmartMouseHover | BehaviorOptionsFlags.AllowIncrementalSearch | BehaviorOptionsFlags.AutoPopulateColumns;
		}
		internal BehaviorOptionsFlags ConvertToFlags() {
			BehaviorOptionsFlags f = BehaviorOptionsFlags.None;
			if(editable) f |= BehaviorOptionsFlags.Editable;
			if(moveOnEdit) f |= BehaviorOptionsFlags.MoveOnEdit;
			if(populateServiceColumns) f |= BehaviorOptionsFlags.PopulateServiceColumns;
			// Only DragNodes is written, so a DragRows-only input returns as DragNodes after a
			// round trip.
			if(dragNodes) f |= BehaviorOptionsFlags.DragNodes;
			if(expandNodeOnDrag) f |= BehaviorOptionsFlags.ExpandNodeOnDrag;
			if(showToolTips) f |= BehaviorOptionsFlags.ShowToolTips;
			if(resizeNodes) f |= BehaviorOptionsFlags.ResizeNodes;
			if(autoSelectAllInEditor) f |= BehaviorOptionsFlags.AutoSelectAllInEditor;
			// Set when immediateEditor is false, mirroring the inverted read in ConvertFromFlags.
			if(!immediateEditor) f |= BehaviorOptionsFlags.MouseUpEditorActivation;
			if(autoNodeHeight) f |= BehaviorOptionsFlags.AutoNodeHeight;
			if(canCloneNodesOnDrop) f |= BehaviorOptionsFlags.CanCloneNodesOnDrop;
			if(autoChangeParent) f |= BehaviorOptionsFlags.AutoChangeParent;
			if(useTabKey) f |= BehaviorOptionsFlags.UseTabKey;
			if(enterMovesNextColumn) f |= BehaviorOptionsFlags.EnterMovesNextColumn;
			if(autoMoveRowFocus) f |= BehaviorOptionsFlags.AutoMoveRowFocus;
			if(closeEditorOnLostFocus) f |= BehaviorOptionsFlags.CloseEditorOnLostFocus;
			if(keepSelectedOnClick) f |= BehaviorOptionsFlags.KeepSelectedOnClick;
			if(smartMouseHover) f |= BehaviorOptionsFlags.SmartMouseHover;
			if(allowIncrementalSearch) f |= BehaviorOptionsFlags.AllowIncrementalSearch;
			// No AutoPopulateColumns bit is written here, and autoFocusNewNode has no flag. That
			// is why Assign copies those two fields itself.
			return f;
		}
	}

	/// <summary>What a printout holds; the old PrintOptionsFlags map onto these.</summary>
	public class TreeListOptionsPrint : BaseTreeListOptions {
		bool printAllNodes, printPageHeader = true, printReportFooter = true, printTree = true, printTreeButtons = true, printFilledTreeIndent,
			printImages = true, printPreview, printRowFooterSummary, printHorzLines, printVertLines, autoWidth = true, autoRowHeight = true, usePrintStyles;
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintAllNodes { get { return printAllNodes; } set { Set(ref printAllNodes, value, "PrintAllNodes"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool PrintPageHeader { get { return printPageHeader; } set { Set(ref printPageHeader, value, "PrintPageHeader"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool PrintReportFooter { get { return printReportFooter; } set { Set(ref printReportFooter, value, "PrintReportFooter"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool PrintTree { get { return printTree; } set { Set(ref printTree, value, "PrintTree"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool PrintTreeButtons { get { return printTreeButtons; } set { Set(ref printTreeButtons, value, "PrintTreeButtons"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintFilledTreeIndent { get { return printFilledTreeIndent; } set { Set(ref printFilledTreeIndent, value, "PrintFilledTreeIndent"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool PrintImages { get { return printImages; } set { Set(ref printImages, value, "PrintImages"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintPreview { get { return printPreview; } set { Set(ref printPreview, value, "PrintPreview"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintRowFooterSummary { get { return printRowFooterSummary; } set { Set(ref printRowFooterSummary, value, "PrintRowFooterSummary"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintHorzLines { get { return printHorzLines; } set { Set(ref printHorzLines, value, "PrintHorzLines"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool PrintVertLines { get { return printVertLines; } set { Set(ref printVertLines, value, "PrintVertLines"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoWidth { get { return autoWidth; } set { Set(ref autoWidth, value, "AutoWidth"); } }
		[XtraSerializableProperty, DefaultValue(true)] public virtual bool AutoRowHeight { get { return autoRowHeight; } set { Set(ref autoRowHeight, value, "AutoRowHeight"); } }
		[XtraSerializableProperty, DefaultValue(false)] public virtual bool UsePrintStyles { get { return usePrintStyles; } set { Set(ref usePrintStyles, value, "UsePrintStyles"); } }
		public override void Assign(BaseOptions options) {
			TreeListOptionsPrint o = options as TreeListOptionsPrint;
			// Copies through the flag round trip. Each of the fourteen print options has its own
			// bit, so all of them carry over. A source of another type changes nothing.
			if(o != null) ConvertFromFlags(o.ConvertToFlags());
		}
		internal void ConvertFromFlags(PrintOptionsFlags flags) {
			// One bit per option, with no inverted or ORed cases. Fields are written without Set,
			// inside a single update batch.
			BeginUpdate();
			try {
				printAllNodes = (flags & PrintOptionsFlags.PrintAllNodes) != 0;
				printPageHeader = (flags & PrintOptionsFlags.PrintPageHeader) != 0;
				printReportFooter = (flags & PrintOptionsFlags.PrintReportFooter) != 0;
				printTree = (flags & PrintOptionsFlags.PrintTree) != 0;
				printTreeButtons = (flags & PrintOptionsFlags.PrintTreeButtons) != 0;
				printFilledTreeIndent = (flags & PrintOptionsFlags.PrintFilledTreeIndent) != 0;
				printImages = (flags & PrintOptionsFlags.PrintImages) != 0;
				printPreview = (flags & PrintOptionsFlags.PrintPreview) != 0;
				printRowFooterSummary = (flags & PrintOptionsFlags.PrintRowFooterSummary) != 0;
				printHorzLines = (flags & PrintOptionsFlags.PrintHorzLines) != 0;
				printVertLines = (flags & PrintOptionsFlags.PrintVertLines) != 0;
				autoWidth = (flags & PrintOptionsFlags.AutoWidth) != 0;
				autoRowHeight = (flags & PrintOptionsFlags.AutoRowHeight) != 0;
				usePrintStyles = (flags & PrintOptionsFlags.UsePrintStyles) != 0;
			}
			finally { EndUpdate(); }
		}
		internal PrintOptionsFlags ConvertToFlags() {
			PrintOptionsFlags f = PrintOptionsFlags.None;
			if(printAllNodes) f |= PrintOptionsFlags.PrintAllNodes;
			if(printPageHeader) f |= PrintOptionsFlags.PrintPageHeader;
			if(printReportFooter) f |= PrintOptionsFlags.PrintReportFooter;
			if(printTree) f |= PrintOptionsFlags.PrintTree;
			if(printTreeButtons) f |= PrintOptionsFlags.PrintTreeButtons;
			if(printFilledTreeIndent) f |= PrintOptionsFlags.PrintFilledTreeIndent;
			if(printImages) f |= PrintOptionsFlags.PrintImages;
			if(printPreview) f |= PrintOptionsFlags.PrintPreview;
			if(printRowFooterSummary) f |= PrintOptionsFlags.PrintRowFooterSummary;
			if(printHorzLines) f |= PrintOptionsFlags.PrintHorzLines;
			if(printVertLines) f |= PrintOptionsFlags.PrintVertLines;
			if(autoWidth) f |= PrintOptionsFlags.AutoWidth;
			if(autoRowHeight) f |= PrintOptionsFlags.AutoRowHeight;
			if(usePrintStyles) f |= PrintOptionsFlags.UsePrintStyles;
			return f;
		}
	}

	/// <summary>The named appearances of the tree list's elements.</summary>
	public class TreeListAppearanceCollection : BaseAppearanceCollection {
		/// <summary>
		/// Consulted by OnChanged. When it is null, changes always pass on to the base.
		/// </summary>
		IAppearanceOwner owner;
		AppearanceObject empty, row, oddRow, evenRow, focusedRow, focusedCell, selectedRow, hideSelectionRow, headerPanel, footerPanel,
			groupFooter, preview, groupButton, horzLine, vertLine, treeLine, customizationFormHint;
		public TreeListAppearanceCollection(IAppearanceOwner owner) {
			this.owner = owner;
			// Each appearance is created under a name. Combine uses those same names as keys for
			// GetAppearance and for the defaults table.
			empty = CreateAppearance("Empty"); row = CreateAppearance("Row"); oddRow = CreateAppearance("OddRow"); evenRow = CreateAppearance("EvenRow");
			focusedRow = CreateAppearance("FocusedRow"); focusedCell = CreateAppearance("FocusedCell"); selectedRow = CreateAppearance("SelectedRow");
			hideSelectionRow = CreateAppearance("HideSelectionRow"); headerPanel = CreateAppearance("HeaderPanel"); footerPanel = CreateAppearance("FooterPanel");
			groupFooter = CreateAppearance("GroupFooter"); preview = CreateAppearance("Preview"); groupButton = CreateAppearance("GroupButton");
			horzLine = CreateAppearance("HorzLine"); vertLine = CreateAppearance("VertLine"); treeLine = CreateAppearance("TreeLine");
			customizationFormHint = CreateAppearance("CustomizationFormHint");
		}
		public AppearanceObject Empty { get { return empty; } }
		public AppearanceObject Row { get { return row; } }
		public AppearanceObject OddRow { get { return oddRow; } }
		public AppearanceObject EvenRow { get { return evenRow; } }
		public AppearanceObject FocusedRow { get { return focusedRow; } }
		public AppearanceObject FocusedCell { get { return focusedCell; } }
		public AppearanceObject SelectedRow { get { return selectedRow; } }
		public AppearanceObject HideSelectionRow { get { return hideSelectionRow; } }
		public AppearanceObject HeaderPanel { get { return headerPanel; } }
		public AppearanceObject FooterPanel { get { return footerPanel; } }
		public AppearanceObject GroupFooter { get { return groupFooter; } }
		public AppearanceObject Preview { get { return preview; } }
		public AppearanceObject GroupButton { get { return groupButton; } }
		public AppearanceObject HorzLine { get { return horzLine; } }
		public AppearanceObject VertLine { get { return vertLine; } }
		public AppearanceObject TreeLine { get { return treeLine; } }
		public AppearanceObject CustomizationFormHint { get { return customizationFormHint; } }
		/// <summary>
		/// While the owner is loading, change notices are dropped. Without an owner, they always
		/// reach the base.
		/// </summary>
		protected override void OnChanged() { if(owner != null && owner.IsLoading) return; base.OnChanged(); }
		/// <summary>
		/// Static table shared by all instances, keyed by the same names used in the constructor.
		/// Each entry pairs a text color with a background color.
		/// </summary>
		static readonly Hashtable defaults = CreateDefaults();
		static Hashtable CreateDefaults() {
			Hashtable d = new Hashtable();
			d["Empty"] = new AppearanceDefault(SystemColors.WindowText, SystemColors.Window);
			d["Row"] = new AppearanceDefault(SystemColors.WindowText, SystemColors.Window);
			d["OddRow"] = new AppearanceDefault(SystemColors.WindowText, SystemColors.Window);
			d["EvenRow"] = new AppearanceDefault(SystemColors.WindowText, Color.FromArgb(0xF0, 0xF4, 0xFA));
			d["FocusedRow"] = new AppearanceDefault(SystemColors.HighlightText, SystemColors.Highlight);
			d["FocusedCell"] = new AppearanceDefault(SystemColors.WindowText, SystemColors.Window);
			// ControlPaint.Light of the highlight color gives selected rows a lighter background
			// than the focused row.
			d["SelectedRow"] = new AppearanceDefault(SystemColors.HighlightText, ControlPaint.Light(SystemColors.Highlight));
			d["HideSelectionRow"] = new AppearanceDefault(SystemColors.InactiveCaptionText, SystemColors.InactiveCaption);
			d["HeaderPanel"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
			d["FooterPanel"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
			d["GroupFooter"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
			d["Preview"] = new AppearanceDefault(Color.Blue, SystemColors.Window);
			d["GroupButton"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
			d["HorzLine"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlLight);
			d["VertLine"] = new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlLight);
			d["TreeLine"] = new AppearanceDefault(SystemColors.GrayText, SystemColors.Window);
			d["CustomizationFormHint"] = new AppearanceDefault(SystemColors.GrayText, SystemColors.Control);
			return d;
		}
		/// <summary>Each paint appearance: what the user set, with the default colors where nothing is set.</summary>
		public void Combine(TreeListAppearanceCollection source) {
			// Batches the change notices from all the resets and merges into one update.
			BeginUpdate();
			try {
				foreach(string name in Names) {
					AppearanceObject dest = GetAppearance(name);
					// Reset first, so nothing left over from an earlier Combine survives into the
					// result.
					dest.Reset();
					// Merges the source's appearance of the same name over that name's default
					// colors into the freshly reset destination.
					AppearanceHelper.Combine(dest, new AppearanceObject[] { source.GetAppearance(name) }, (AppearanceDefault)defaults[name]);
					AppearanceObject src = source.GetAppearance(name);
					// The font goes across only when the source marks UseFont.
					if(src.Options.UseFont) dest.Font = src.Font;
				}
			}
			finally { EndUpdate(); }
		}
	}
	public class TreeListPrintAppearanceCollection : TreeListAppearanceCollection {
		public TreeListPrintAppearanceCollection(IAppearanceOwner owner) : base(owner) { }
	}

	/// <summary>Names of the old styles and their default values.</summary>
	public class AppearanceName {
		/// <summary>
		/// Sixteen names. CustomizationFormHint, which the appearance collection has, is not among
		/// them.
		/// </summary>
		public static readonly string[] DefaultStyleNames = new string[] {
			"Empty", "Row", "OddRow", "EvenRow", "FocusedRow", "FocusedCell", "SelectedRow", "HideSelectionRow", "HeaderPanel",
			"FooterPanel", "GroupFooter", "Preview", "GroupButton", "HorzLine", "VertLine", "TreeLine" };
		public static readonly StyleDefaults[] Defaults = CreateDefaults();
		static StyleDefaults[] CreateDefaults() {
			StyleDefaults[] d = new StyleDefaults[DefaultStyleNames.Length];
			// One default per name, in the same order as DefaultStyleNames: empty colors,
			// StyleEnabled, default alignment and an empty parent name.
			for(int i = 0; i < d.Length; i++) d[i] = new StyleDefaults(DefaultStyleNames[i], string.Empty, Color.Empty, Color.Empty, StyleOptions.StyleEnabled, HorzAlignment.Default);
			return d;
		}
		public static void InitStyle(StyleDefaults defaults, ViewStyle style) {
			// Writes every default value and marks the style internal inside one update. The
			// finally block closes the update with CancelUpdate, even if a setter throws.
			style.BeginUpdate();
			try {
				style.BackColor = defaults.BackColor;
				style.ForeColor = defaults.ForeColor;
				style.Options = defaults.Options;
				style.HAlignment = defaults.HAlignment;
				style.ParentStyleName = defaults.ParentName;
				style.SetStyleAsInternal();
			}
			finally { style.CancelUpdate(); }
		}
	}

	/// <summary>Copies old styles into appearances: a value counts where the style's options say it is used.</summary>
	public class AppearanceConverter {
		public static void ConvertAppearance(ViewStyle style, AppearanceObject destination) {
			// A null style or destination is ignored.
			if(style == null || destination == null) return;
			destination.BeginUpdate();
			try {
				StyleOptions o = style.Options;
				// StyleEnabled works as "use all", but only for the two colors; font, word wrap
				// and alignment (unless non-default) each need their own bit. Example: a style
				// with StyleEnabled, a red BackColor and a font, but no UseFont, gets its red
				// background copied and its font left behind.
				bool all = (o & StyleOptions.StyleEnabled) != 0;
				// An empty color is never copied, whatever the options say.
				if(!style.BackColor.IsEmpty && (all || (o & StyleOptions.UseBackColor) != 0)) destination.BackColor = style.BackColor;
				if(!style.ForeColor.IsEmpty && (all || (o & StyleOptions.UseForeColor) != 0)) destination.ForeColor = style.ForeColor;
				if((o & StyleOptions.UseFont) != 0) destination.Font = style.Font;
				// A non-default alignment is copied even when UseHorzAlignment is not set.
				if((o & StyleOptions.UseHorzAlignment) != 0 || style.HAlignment != HorzAlignment.Default) destination.TextOptions.HAlignment = style.HAlignment;
				if((o & StyleOptions.UseWordWrap) != 0) destination.TextOptions.WordWrap = style.WordWrap ? WordWrap.Wrap : WordWrap.NoWrap;
			}
			finally { destination.EndUpdate(); }
		}
		public static void ConvertAppearances(ViewStyleHashtable styles, BaseAppearanceCollection appearances) {
			// Each style goes to the appearance whose name equals its StyleName. If GetAppearance
			// returns null, the null check in ConvertAppearance skips that style.
			foreach(ViewStyle style in styles) ConvertAppearance(style, appearances.GetAppearance(style.StyleName));
		}
	}

	/// <summary>The selected nodes, in the order they were selected.</summary>
	public class TreeListMultiSelection : IEnumerable {
		TreeList treeList;
		/// <summary>
		/// Holds nodes in the order they were added. The Add and Set methods keep null and
		/// duplicates out.
		/// </summary>
		ArrayList nodes = new ArrayList();
		public TreeListMultiSelection(TreeList treeList) { this.treeList = treeList; }
		public int Count { get { return nodes.Count; } }
		public TreeListNode this[int index] { get { return (TreeListNode)nodes[index]; } }
		public bool Contains(TreeListNode node) { return nodes.Contains(node); }
		/// <summary>
		/// Enumerates a copy, so code in a foreach over the selection can add or remove nodes
		/// without invalidating the enumerator.
		/// </summary>
		public IEnumerator GetEnumerator() { return ((ArrayList)nodes.Clone()).GetEnumerator(); }
		public void Add(TreeListNode node) {
			if(node == null || nodes.Contains(node)) return;
			// Without MultiSelect, the list is cleared first, so it holds only this node.
			// Selecting B while A is selected leaves just B.
			if(!treeList.OptionsSelection.MultiSelect) nodes.Clear();
			nodes.Add(node);
			Changed();
		}
		/// <summary>
		/// Skips null and duplicates. It adds regardless of MultiSelect and calls Changed even when
		/// nothing was added.
		/// </summary>
		public void Add(IEnumerable list) { foreach(TreeListNode n in list) if(n != null && !nodes.Contains(n)) nodes.Add(n); Changed(); }
		/// <summary>
		/// Nodes not in the list cause no Changed. The same holds for Clear on an empty list.
		/// </summary>
		public void Remove(TreeListNode node) { if(!nodes.Contains(node)) return; nodes.Remove(node); Changed(); }
		public void Clear() { if(nodes.Count == 0) return; nodes.Clear(); Changed(); }
		/// <summary>
		/// Replaces the whole selection and always raises Changed, even when the content stays the
		/// same.
		/// </summary>
		public void Set(TreeListNode node) { nodes.Clear(); if(node != null) nodes.Add(node); Changed(); }
		public void Set(IEnumerable list) { nodes.Clear(); foreach(TreeListNode n in list) if(n != null && !nodes.Contains(n)) nodes.Add(n); Changed(); }
		/// <summary>
		/// Works through Add, so with MultiSelect off, inverting an unselected node replaces the
		/// selection.
		/// </summary>
		public void Invert(TreeListNode node) { if(Contains(node)) Remove(node); else Add(node); }
		/// <summary>
		/// These internal variants change the list without calling Changed, so the tree list is
		/// neither notified nor repainted by them.
		/// </summary>
		internal void InternalSet(TreeListNode node) { nodes.Clear(); if(node != null) nodes.Add(node); }
		internal void InternalRemove(TreeListNode node) { nodes.Remove(node); }
		internal void InternalClear() { nodes.Clear(); }
		void Changed() {
			// The order is fixed: the tree list's internal handler runs first, then the public
			// event, then the row refresh.
			treeList.OnSelectionChanged();
			treeList.RaiseSelectionChanged();
			treeList.RefreshRowsInfo();
		}
	}

	public class TreeListContainerHelper : DevExpress.XtraEditors.Container.EditorContainerHelper {
		public TreeListContainerHelper(TreeList owner) : base(owner) { }
		public TreeList TreeList { get { return (TreeList)Owner; } }
		protected override void OnActivateEditor(DevExpress.XtraEditors.BaseEdit edit) {
			// Binds the editor's events to the tree list's handlers. OnDeactivateEditor must
			// remove exactly the same pairs.
			edit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(TreeList.OnActiveEditor_ValueChanging);
			edit.Modified += new EventHandler(TreeList.OnActiveEditor_Modified);
			edit.GotFocus += new EventHandler(TreeList.OnActiveEditor_GotFocus);
			edit.LostFocus += new EventHandler(TreeList.OnActiveEditor_LostFocus);
			edit.KeyDown += new KeyEventHandler(OnEditorKeyDown);
		}
		protected override void OnDeactivateEditor(DevExpress.XtraEditors.BaseEdit edit) {
			// Delegates compare equal by target and method, so these newly built delegates remove
			// the ones added on activation. Any subscription added there without a match here
			// would keep the old editor calling into the tree list.
			edit.EditValueChanging -= new DevExpress.XtraEditors.Controls.ChangingEventHandler(TreeList.OnActiveEditor_ValueChanging);
			edit.Modified -= new EventHandler(TreeList.OnActiveEditor_Modified);
			edit.GotFocus -= new EventHandler(TreeList.OnActiveEditor_GotFocus);
			edit.LostFocus -= new EventHandler(TreeList.OnActiveEditor_LostFocus);
			edit.KeyDown -= new KeyEventHandler(OnEditorKeyDown);
		}
		/// <summary>
		/// Routes the editor's KeyDown to the tree list.
		/// </summary>
		void OnEditorKeyDown(object sender, KeyEventArgs e) { TreeList.InternalEditorKeyDown(e); }
	}

	/// <summary>Node copies made while dragging with clone; ids follow the data when records are inserted or removed.</summary>
	public class CloneInfoCollection : CollectionBase {
		public void OnClearNodes(TreeListNodes nodes) {
			// Runs backward so that RemoveAt does not shift items not yet checked. It removes
			// nodes owned by the cleared collection or contained in it, and keeps anything else,
			// including items that are not nodes.
			for(int i = Count - 1; i >= 0; i--) { TreeListNode n = List[i] as TreeListNode; if(n != null && (n.owner == nodes || nodes.Contains(n))) RemoveAt(i); }
		}
		public void SynchronizeID(TreeListOperationSynchronizeID op) { }
	}
	/// <summary>Node filter conditions; the FilterNode event decides what is shown.</summary>
	public class FilterConditionCollection : CollectionBase {
		TreeList treeList;
		public FilterConditionCollection(TreeList treeList) { this.treeList = treeList; }
		public event CollectionChangeEventHandler CollectionChanged;
		/// <summary>
		/// Raised after an item is inserted, with the inserted item.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) { if(CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value)); }
		/// <summary>
		/// CollectionBase.Clear goes through OnClear and OnClearComplete, not OnRemoveComplete, so
		/// clearing the collection raises no CollectionChanged.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value) { if(CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value)); }
	}
}

namespace DevExpress.XtraTreeList.StyleFormatConditions {
	public class StyleFormatConditionCollection : CollectionBase {
		TreeList treeList;
		public StyleFormatConditionCollection(TreeList treeList) { this.treeList = treeList; }
		public event CollectionChangeEventHandler CollectionChanged;
		/// <summary>
		/// Same pattern as the filter collection: raised after each insert.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) { if(CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value)); }
		/// <summary>
		/// As with the filter conditions, Clear raises no CollectionChanged here.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value) { if(CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value)); }
	}
}

namespace DevExpress.XtraTreeList.Scrolling {
	/// <summary>The two scroll bars of the tree list: visibility, range and position, placed along the client edges.</summary>
	public class ScrollInfo {
		TreeList treeList;
		DevExpress.XtraEditors.VScrollBar vScroll = new DevExpress.XtraEditors.VScrollBar();
		DevExpress.XtraEditors.HScrollBar hScroll = new DevExpress.XtraEditors.HScrollBar();
		Rectangle clientRect;
		public ScrollInfo(TreeList treeList) {
			this.treeList = treeList;
			// Both bars start hidden with a minimum of 0. Visibility is then set through
			// VScrollVisible and HScrollVisible.
			vScroll.Visible = hScroll.Visible = false;
			vScroll.Minimum = hScroll.Minimum = 0;
		}
		public DevExpress.XtraEditors.VScrollBar VScroll { get { return vScroll; } }
		public DevExpress.XtraEditors.HScrollBar HScroll { get { return hScroll; } }
		/// <summary>
		/// The system's vertical scroll bar width serves as the thickness of both bars.
		/// </summary>
		public int ScrollSize { get { return SystemInformation.VerticalScrollBarWidth; } }
		bool vVisible, hVisible;
		/// <summary>
		/// Keeps its own flag alongside the control's Visible. ClientRect reads these flags to size
		/// the other bar.
		/// </summary>
		public bool VScrollVisible { get { return vVisible; } set { vVisible = value; vScroll.Visible = value; } }
		public bool HScrollVisible { get { return hVisible; } set { hVisible = value; hScroll.Visible = value; } }
		/// <summary>
		/// Maximum becomes value + LargeChange - 1, but never less than 0: a range of 100 with
		/// LargeChange 10 stores 109. The getter returns that raw Maximum (109), not the 100 that
		/// was set.
		/// </summary>
		public int VScrollRange { get { return vScroll.Maximum; } set { vScroll.Maximum = Math.Max(0, value + vScroll.LargeChange - 1); } }
		/// <summary>
		/// Unlike the vertical range, no LargeChange is added; a negative value becomes 0.
		/// </summary>
		public int HScrollRange { get { return hScroll.Maximum; } set { hScroll.Maximum = Math.Max(0, value); } }
		/// <summary>
		/// Clamped between Minimum and Maximum: with Maximum 109, setting 150 gives 109 and setting
		/// -3 gives 0.
		/// </summary>
		public int VScrollPos { get { return vScroll.Value; } set { vScroll.Value = Math.Max(vScroll.Minimum, Math.Min(vScroll.Maximum, value)); } }
		public int HScrollPos { get { return hScroll.Value; } set { hScroll.Value = Math.Max(hScroll.Minimum, Math.Min(hScroll.Maximum, value)); } }
		/// <summary>
		/// Pulls Value back down after Maximum has been lowered below it.
		/// </summary>
		public void CheckHScroll() { if(hScroll.Value > hScroll.Maximum) hScroll.Value = hScroll.Maximum; }
		public void CreateHandles() { }
		/// <summary>Setting the client rectangle places the bars along its right and bottom edges.</summary>
		public Rectangle ClientRect {
			get { return clientRect; }
			set {
				clientRect = value;
				// An empty rectangle is stored but no layout is done.
				if(value.IsEmpty) return;
				int size = ScrollSize;
				// Each bar is shortened by one bar thickness when the other bar is visible, so
				// they do not overlap in the corner. With a rectangle of (0, 0, 300, 200), a
				// thickness of 17 and both bars visible, the vertical bar becomes (283, 0, 17,
				// 183) and the horizontal bar (0, 183, 283, 17). Visibility therefore has to be
				// set before ClientRect for the sizes to account for it.
				vScroll.Bounds = new Rectangle(value.Right - size, value.Top, size, value.Height - (hVisible ? size : 0));
				hScroll.Bounds = new Rectangle(value.Left, value.Bottom - size, value.Width - (vVisible ? size : 0), size);
			}
		}
	}
}
