/*
 * Holds the per-column behavior switches of a tree list: nine boolean settings covering moving,
 * sizing, sorting, focusing, editing, read-only state, fixed width and customization-form use.
 * Each public setter stores a value only when it differs from the current one, then reports the
 * change through BooleanChanged with a matching name constant. Assign copies these settings from
 * another instance. ConvertFromFlags and ConvertToFlags translate the same settings to and from a
 * ColumnOptions bit set. Assign and ConvertFromFlags write the fields between a BeginUpdate and
 * EndUpdate pair.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;
namespace DevExpress.XtraTreeList.Columns {
	public class TreeListOptionsColumn : BaseTreeListOptions {
		/// <summary>
		/// These option names are passed to BooleanChanged so the notification identifies which
		/// setting changed; each setter uses the constant for its own property.
		/// </summary>
		protected internal const string AllowMoveName = "AllowMove";
		protected internal const string ShowInCustomizationFormName = "ShowInCustomizationForm";
		protected internal const string AllowSortName = "AllowSort";
		protected internal const string AllowSizeName = "AllowSize";
		protected internal const string AllowFocusName = "AllowFocus";
		protected internal const string AllowMoveToCustomizationFormName = "AllowMoveToCustomizationForm";
		protected internal const string ReadOnlyName = "ReadOnly";
		protected internal const string FixedWidthName = "FixedWidth";
		protected internal const string AllowEditName = "AllowEdit";
		bool allowMove;
		bool allowSize;
		bool allowSort;
		bool readOnly;
		bool fixedWidth;
		bool allowFocus;
		bool showInCustomizationForm;
		bool allowMoveToCustomizationForm;
		bool allowEdit;
		public TreeListOptionsColumn() {
			// Seven settings start enabled and two start disabled, matching the DefaultValue
			// attributes. A fresh instance therefore converts to CanMoved,
			// ShowInCustomizationForm, CanSorted, CanResized, CanFocused and
			// CanMovedToCustomizationForm, without ReadOnly, FixedWidth or NonEditable.
			this.allowMove = showInCustomizationForm = allowSort = allowEdit = allowSize = allowFocus = allowMoveToCustomizationForm = true;
			this.readOnly = fixedWidth = false;
		}
		[Description("Gets or sets whether end-users can drag the column's header. "), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowMove { 
			get { return allowMove;}
			set {
				// Returning on an unchanged value means BooleanChanged runs only for real changes;
				// every setter in this class uses the same guard.
				if(AllowMove == value) return;
				allowMove = value;
				BooleanChanged(AllowMoveName, AllowMove);
			}
		}
		[Description("Gets or sets whether the column's header is displayed within the customization form when the column is hidden. "), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool ShowInCustomizationForm { 
			get { return showInCustomizationForm;}
			set {
				if(ShowInCustomizationForm == value) return;
				showInCustomizationForm = value;
				BooleanChanged(ShowInCustomizationFormName, ShowInCustomizationForm);
			}
		}
		[Description("Gets or sets whether end-users can sort data by the column's values. "), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowSort { 
			get { return allowSort;}
			set {
				if(AllowSort == value) return;
				allowSort = value;
				BooleanChanged(AllowSortName, AllowSort);
			}
		}
		[Description("Gets or sets whether end-users can drag the column header's right edge to change the column's width."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowSize { 
			get { return allowSize;}
			set {
				if(AllowSize == value) return;
				allowSize = value;
				BooleanChanged(AllowSizeName, AllowSize);
			}
		}
		[Description("Gets or sets whether end-users can move focus to the column using either the mouse or keyboard."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowFocus { 
			get { return allowFocus;}
			set {
				if(AllowFocus == value) return;
				allowFocus = value;
				BooleanChanged(AllowFocusName, AllowFocus);
			}
		}
		[Description("Gets or sets whether end users can drag the column's header to the customization form."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowMoveToCustomizationForm {
			get { return allowMoveToCustomizationForm; }
			set {
				if(AllowMoveToCustomizationForm == value) return;
				allowMoveToCustomizationForm = value;
				BooleanChanged(AllowMoveToCustomizationFormName, AllowMoveToCustomizationForm);
			}
		}
		[Description("Gets or sets whether end-users are prevented from editing the column's cell values."), XtraSerializableProperty, DefaultValue(false)]
		public virtual bool ReadOnly {
			get { return readOnly; }
			set {
				if(ReadOnly == value) return;
				readOnly = value;
				BooleanChanged(ReadOnlyName, ReadOnly);
			}
		}
		[Description("Gets or sets whether the column's width remains the same when the column's auto width feature is enabled."), XtraSerializableProperty, DefaultValue(false)]
		public virtual bool FixedWidth {
			get { return fixedWidth; }
			set {
				if(FixedWidth == value) return;
				fixedWidth = value;
				BooleanChanged(FixedWidthName, FixedWidth);
			}
		}
		[Description("Gets or sets whether end-users can invoke editors for the column's cells. "), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool AllowEdit {
			get { return allowEdit; }
			set {
				if(AllowEdit == value) return;
				allowEdit = value;
				BooleanChanged(AllowEditName, AllowEdit);
			}
		}
		/// <summary>
		/// Copies all nine settings from another column options object between BeginUpdate and
		/// EndUpdate. The finally block makes EndUpdate run even when the source is not a
		/// TreeListOptionsColumn and the method returns right after base.Assign.
		/// </summary>
		public override void Assign(BaseOptions options) {
			BeginUpdate();
			try {
				base.Assign(options);
				TreeListOptionsColumn columnOptions = options as TreeListOptionsColumn;
				if(columnOptions == null) return;
				// Most settings are written straight to fields, which skips BooleanChanged.
				// AllowMoveToCustomizationForm goes through its setter instead, so it can report a
				// change.
				this.allowMove = columnOptions.AllowMove;
				this.showInCustomizationForm = columnOptions.ShowInCustomizationForm;
				this.allowSort = columnOptions.AllowSort;
				this.allowSize = columnOptions.AllowSize;
				this.allowFocus = columnOptions.AllowFocus;
				this.AllowMoveToCustomizationForm = columnOptions.AllowMoveToCustomizationForm;
				this.readOnly = columnOptions.ReadOnly;
				this.fixedWidth = columnOptions.FixedWidth;
				this.allowEdit = columnOptions.AllowEdit;
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Rebuilds every setting from a ColumnOptions bit set, with each setting true when its
		/// flag is present. AllowEdit is the exception: it is true when NonEditable is absent. For
		/// example, CanMoved | NonEditable gives allowMove true, allowEdit false and the other
		/// seven settings false.
		/// </summary>
		internal void ConvertFromFlags(ColumnOptions flags) {
			BeginUpdate();
			try {
				allowMove = (flags & ColumnOptions.CanMoved) != 0;
				showInCustomizationForm = (flags & ColumnOptions.ShowInCustomizationForm) != 0;
				allowSort = (flags & ColumnOptions.CanSorted) != 0;
				allowSize = (flags & ColumnOptions.CanResized) != 0;
				allowFocus = (flags & ColumnOptions.CanFocused) != 0;
				allowMoveToCustomizationForm = (flags & ColumnOptions.CanMovedToCustomizationForm) != 0;
				readOnly = (flags & ColumnOptions.ReadOnly) != 0;
				fixedWidth = (flags & ColumnOptions.FixedWidth) != 0;
				allowEdit = (flags & ColumnOptions.NonEditable) == 0;
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Works in the opposite direction to ConvertFromFlags. It starts from None and adds one
		/// flag per enabled setting, reading through the virtual getters so that overrides in
		/// derived classes are used.
		/// </summary>
		internal ColumnOptions ConvertToFlags() {
			ColumnOptions ret = ColumnOptions.None;
			if(AllowMove) ret |= ColumnOptions.CanMoved;
			if(ShowInCustomizationForm) ret |= ColumnOptions.ShowInCustomizationForm;
			if(AllowSort) ret |= ColumnOptions.CanSorted;
			if(AllowSize) ret |= ColumnOptions.CanResized;
			if(AllowFocus) ret |= ColumnOptions.CanFocused;
			if(AllowMoveToCustomizationForm) ret |= ColumnOptions.CanMovedToCustomizationForm;
			if(ReadOnly) ret |= ColumnOptions.ReadOnly;
			if(FixedWidth) ret |= ColumnOptions.FixedWidth;
			// Edit permission is stored inverted, so NonEditable is set only when editing is
			// disallowed.
			if(!AllowEdit) ret |= ColumnOptions.NonEditable;
			return ret;
		}
	}
}
