/*
 * Holds the boolean display settings of a tree list and reports each change by name to the shared
 * options base class. Every public setter follows the same steps: it ignores a value equal to the
 * current one, stores the new value in its backing field, and calls BooleanChanged with the
 * matching name constant. Assign and ConvertFromFlags each set the whole group in one batch,
 * between BeginUpdate and EndUpdate. They write the fields directly, so BooleanChanged is not
 * called once per property during a batch.
 */
namespace DevExpress.XtraTreeList {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.XtraEditors;
	using DevExpress.Utils;
	using DevExpress.Data;
	using DevExpress.XtraTreeList.Printing;
	using DevExpress.Utils.Serializing;
	using DevExpress.Utils.Controls;

	/// <summary>
	/// Holds fifteen settings with matching name constants, plus ShowTreeLines, which passes its
	/// name as a literal string; all are plain bool fields with no checks between them.
	/// </summary>
	public class TreeListOptionsView : BaseTreeListOptions {
		/// <summary>
		/// Each constant is spelled exactly like its property and is the name passed to
		/// BooleanChanged, so a handler can tell which option changed. Renaming a property without
		/// its constant would break that link.
		/// </summary>
		protected internal const string AutoWidthName = "AutoWidth";
		protected internal const string ShowColumnsName = "ShowColumns";
		protected internal const string ShowButtonsName = "ShowButtons";
		protected internal const string ShowHorzLinesName = "ShowHorzLines";
		protected internal const string ShowVertLinesName = "ShowVertLines";
		protected internal const string ShowIndicatorName = "ShowIndicator";
		protected internal const string ShowFocusedFrameName = "ShowFocusedFrame";
		protected internal const string ShowRootName = "ShowRoot";
		protected internal const string AutoCalcPreviewLineCountName = "AutoCalcPreviewLineCount";
		protected internal const string ShowSummaryFooterName = "ShowSummaryFooter";
		protected internal const string ShowRowFooterSummaryName = "ShowRowFooterSummary";
		protected internal const string ShowPreviewName = "ShowPreview";
		protected internal const string ShowIndentAsRowStyleName = "ShowIndentAsRowStyle";
		protected internal const string EnableAppearanceOddRowName = "EnableAppearanceOddRow";
		protected internal const string EnableAppearanceEvenRowName = "EnableAppearanceEvenRow";
		/// <summary>
		/// Backing fields, set by the constructor and written directly by Assign and
		/// ConvertFromFlags, skipping the setters' change reporting.
		/// </summary>
		private bool autoCalcPreviewLineCount;
		private bool autoWidth;
		private bool showButtons;
		private bool showColumns;
		private bool showSummaryFooter;
		private bool showRowFooterSummary;
		private bool showHorzLines;
		private bool showIndicator;
		private bool showPreview;
		private bool showRoot;
		private bool showVertLines;
		private bool showIndentAsRowStyle;
		private bool showFocusedFrame;
		private bool enableAppearanceOddRow;
		private bool enableAppearanceEvenRow;
		/// <summary>
		/// Starts as true through its initializer, so the constructor does not need to set it, and
		/// this matches its DefaultValue(true).
		/// </summary>
		private bool showTreeLines = true;
		/// <summary>
		/// Whether the dotted lines that join parent and child nodes are drawn.
		/// </summary>
		[XtraSerializableProperty, DefaultValue(true)]
		public virtual bool ShowTreeLines {
			get { return showTreeLines; }
			set {
				// Returns early on an unchanged value, so setting it to true on a new instance
				// raises no change report.
				if(ShowTreeLines == value) return;
				this.showTreeLines = value;
				// Reports the new value, read back through the property, after the field has
				// already been updated.
				BooleanChanged("ShowTreeLines", ShowTreeLines);
			}
		}
		/// <summary>
		/// Sets the defaults from two chained assignments, one for all true options and one for all
		/// false ones.
		/// </summary>
		public TreeListOptionsView() {
			// These eight options start as true, in line with their DefaultValue(true) attributes.
			// The designer serializer writes a property only when it differs from its
			// DefaultValue, so the two must stay equal.
			this.autoWidth = this.showColumns = this.showButtons = this.showHorzLines = this.showVertLines = this.showIndicator = this.showFocusedFrame = this.showRoot = true;
			// These seven start as false, which matches their DefaultValue(false) attributes.
			this.autoCalcPreviewLineCount = this.showSummaryFooter = this.showRowFooterSummary = this.showPreview = this.showIndentAsRowStyle = this.enableAppearanceOddRow = this.enableAppearanceEvenRow = false;
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether the widths of column is automatically adjusted so that the total width of all the columns matches the tree list's width.")
		]
		public virtual bool AutoWidth { 
			get { return autoWidth; } 
			set {
				// The same early return as the other setters. Without it, assigning the current
				// value again would still call BooleanChanged.
				if(AutoWidth == value) return;
				this.autoWidth = value;
				BooleanChanged(AutoWidthName, AutoWidth);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether column headers are displayed.")
		]
		public virtual bool ShowColumns { 
			get { return showColumns; } 
			set {
				if(ShowColumns == value) return;
				this.showColumns = value;
				BooleanChanged(ShowColumnsName, ShowColumns);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether the expand buttons are displayed.")
		]
		public virtual bool ShowButtons { 
			get { return showButtons; } 
			set {
				if(ShowButtons == value) return;
				this.showButtons = value;
				BooleanChanged(ShowButtonsName, ShowButtons);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether horizontal lines are displayed.")
		]
		public virtual bool ShowHorzLines { 
			get { return showHorzLines; } 
			set {
				if(ShowHorzLines == value) return;
				this.showHorzLines = value;
				BooleanChanged(ShowHorzLinesName, ShowHorzLines);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether vertical lines are displayed.")
		]
		public virtual bool ShowVertLines { 
			get { return showVertLines; } 
			set {
				if(ShowVertLines == value) return;
				this.showVertLines = value;
				BooleanChanged(ShowVertLinesName, ShowVertLines);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether the node indicator panel is displayed.")]
		public virtual bool ShowIndicator { 
			get { return showIndicator; } 
			set {
				if(ShowIndicator == value) return;
				this.showIndicator = value;
				BooleanChanged(ShowIndicatorName, ShowIndicator);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether a focus frame is displayed around the focused cell.")
		]
		public virtual bool ShowFocusedFrame { 
			get { return showFocusedFrame; } 
			set {
				if(ShowFocusedFrame == value) return;
				this.showFocusedFrame = value;
				BooleanChanged(ShowFocusedFrameName, ShowFocusedFrame);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether tree lines between root nodes are displayed.")
		]
		public virtual bool ShowRoot { 
			get { return showRoot; } 
			set {
				if(ShowRoot == value) return;
				this.showRoot = value;
				BooleanChanged(ShowRootName, ShowRoot);
			} 
		}
		/// <summary>
		/// Defaults to false, so preview sections keep their configured line count unless this is
		/// turned on.
		/// </summary>
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether the number of text lines within preview sections are calculated automatically depending upon their contents.")
		]
		public virtual bool AutoCalcPreviewLineCount { 
			get { return autoCalcPreviewLineCount; } 
			set {
				if(AutoCalcPreviewLineCount == value) return;
				autoCalcPreviewLineCount = value;
				BooleanChanged(AutoCalcPreviewLineCountName, AutoCalcPreviewLineCount);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether the summary footer is displayed.")
		]
		public virtual bool ShowSummaryFooter { 
			get { return showSummaryFooter; } 
			set {
				if(ShowSummaryFooter == value) return;
				this.showSummaryFooter = value;
				BooleanChanged(ShowSummaryFooterName, ShowSummaryFooter);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether group footers are displayed.")
		]
		public virtual bool ShowRowFooterSummary { 
			get { return showRowFooterSummary; } 
			set {
				if(ShowRowFooterSummary == value) return;
				this.showRowFooterSummary = value;
				BooleanChanged(ShowRowFooterSummaryName, ShowRowFooterSummary);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether preview sections are displayed.")
		]
		public virtual bool ShowPreview { 
			get { return showPreview; } 
			set {
				if(ShowPreview == value) return;
				this.showPreview = value;
				BooleanChanged(ShowPreviewName, ShowPreview);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether tree indents are painted using the appearance settings of their corresponding nodes.")
		]
		public virtual bool ShowIndentAsRowStyle { 
			get { return showIndentAsRowStyle; } 
			set {
				if(ShowIndentAsRowStyle == value) return;
				this.showIndentAsRowStyle = value;
				BooleanChanged(ShowIndentAsRowStyleName, ShowIndentAsRowStyle);
			} 
		}
		/// <summary>
		/// Takes effect only when set to true. The default false leaves odd nodes without the
		/// OddRow appearance.
		/// </summary>
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether odd nodes are painted using the appearance settings provided by the TreeListAppearanceCollection.OddRow property.")
		]
		public virtual bool EnableAppearanceOddRow { 
			get { return enableAppearanceOddRow; } 
			set {
				if(EnableAppearanceOddRow == value) return;
				this.enableAppearanceOddRow = value;
				BooleanChanged(EnableAppearanceOddRowName, EnableAppearanceOddRow);
			} 
		}
		[
		XtraSerializableProperty, DefaultValue(false), Description("Gets or sets whether even nodes are painted using the appearance settings provided by the TreeListAppearanceCollection.EvenRow property.")
		]
		public virtual bool EnableAppearanceEvenRow { 
			get { return enableAppearanceEvenRow; } 
			set {
				if(EnableAppearanceEvenRow == value) return;
				this.enableAppearanceEvenRow = value;
				BooleanChanged(EnableAppearanceEvenRowName, EnableAppearanceEvenRow);
			} 
		}
		/// <summary>
		/// Copies the settings from another options object as one batch. The base part is always
		/// copied first. The fifteen fields here are copied only when the source is a
		/// TreeListOptionsView.
		/// </summary>
		public override void Assign(BaseOptions options) {
			// Opens the batch, so the field writes below happen inside a single
			// BeginUpdate/EndUpdate pair.
			BeginUpdate();
			try {
				base.Assign(options);
				TreeListOptionsView opt = options as TreeListOptionsView;
				// If the source is some other BaseOptions type, only the base settings are copied.
				// The finally block still runs, so EndUpdate matches the BeginUpdate above.
				if(opt == null) return;
				// Writes the fields, not the properties, so no BooleanChanged call is made for
				// each option during the copy.
				this.autoWidth = opt.AutoWidth;
				this.showColumns = opt.ShowColumns;
				this.showButtons = opt.ShowButtons;
				this.showHorzLines = opt.ShowHorzLines;
				this.showVertLines = opt.ShowVertLines;
				this.showIndicator = opt.ShowIndicator;
				this.showFocusedFrame = opt.ShowFocusedFrame;
				this.showRoot = opt.ShowRoot;
				this.autoCalcPreviewLineCount = opt.AutoCalcPreviewLineCount;
				this.showSummaryFooter = opt.ShowSummaryFooter;
				this.showRowFooterSummary = opt.ShowRowFooterSummary;
				this.showPreview = opt.ShowPreview;
				this.showIndentAsRowStyle = opt.ShowIndentAsRowStyle;
				this.enableAppearanceOddRow = opt.EnableAppearanceOddRow;
				this.enableAppearanceEvenRow = opt.EnableAppearanceEvenRow;
			}
			finally {
				// Runs on the early return and on any exception, so the update count opened by
				// BeginUpdate is always closed.
				EndUpdate();
			}
		}
		/// <summary>
		/// Turns a ViewOptionsFlags bit set into the fifteen booleans by testing one bit for each
		/// option. For example, flags holding only AutoWidth and ShowColumns leave those two true
		/// and the other thirteen false.
		/// </summary>
		internal void ConvertFromFlags(ViewOptionsFlags flags) {
			// Batches the writes like Assign does, so a flags value becomes one change instead of
			// fifteen.
			BeginUpdate();
			try {
				// A nonzero result of the AND means the bit is set. A flags value of zero makes
				// every option in this method false, including those whose default is true.
				this.autoWidth = (flags & ViewOptionsFlags.AutoWidth) != 0;
				this.showColumns = (flags & ViewOptionsFlags.ShowColumns) != 0;
				this.showButtons = (flags & ViewOptionsFlags.ShowButtons) != 0;
				this.showHorzLines = (flags & ViewOptionsFlags.ShowHorzLines) != 0;
				this.showVertLines = (flags & ViewOptionsFlags.ShowVertLines) != 0;
				this.showIndicator = (flags & ViewOptionsFlags.ShowIndicator) != 0;
				this.showFocusedFrame = (flags & ViewOptionsFlags.ShowFocusedFrame) != 0;
				this.showRoot = (flags & ViewOptionsFlags.ShowRoot) != 0;
				this.autoCalcPreviewLineCount = (flags & ViewOptionsFlags.AutoCalcPreviewLineCount) != 0;
				this.showSummaryFooter = (flags & ViewOptionsFlags.ShowSummaryFooter) != 0;
				this.showRowFooterSummary = (flags & ViewOptionsFlags.ShowRowFooterSummary) != 0;
				this.showPreview = (flags & ViewOptionsFlags.ShowPreview) != 0;
				this.showIndentAsRowStyle = (flags & ViewOptionsFlags.ShowIndentAsRowStyle) != 0;
				this.enableAppearanceOddRow = (flags & ViewOptionsFlags.EnableAppearanceOddRow) != 0;
				// The last bit test. The fields are independent, so the order of these lines has
				// no effect on the result.
				this.enableAppearanceEvenRow = (flags & ViewOptionsFlags.EnableAppearanceEvenRow) != 0;
			}
			finally {
				// In the finally block so the batch is closed even if something inside the try
				// throws.
				EndUpdate();
			}
		}
	}
}
