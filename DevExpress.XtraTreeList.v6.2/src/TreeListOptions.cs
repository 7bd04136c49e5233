/*
 * Defines two option groups for a tree list: selection and focus-appearance settings, and context
 * menu switches. In both, guarded setters call BooleanChanged with a name constant. Assign copies
 * fields from a source of the same type inside BeginUpdate and EndUpdate, and ConvertFromFlags
 * loads settings from a flag enum. TreeListOptionsSelection also offers SetMultiSelect, which
 * changes multiple selection without any notification.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;
namespace DevExpress.XtraTreeList {
	public class TreeListOptionsSelection : BaseTreeListOptions {
		protected internal const string EnableAppearanceFocusedRowName = "EnableAppearanceFocusedRow";
		protected internal const string EnableAppearanceFocusedCellName = "EnableAppearanceFocusedCell";
		protected internal const string InvertSelectionName = "InvertSelection";
		protected internal const string MultiSelectName = "MultiSelect";
		protected internal const string UseIndicatorForSelectionName = "UseIndicatorForSelectionName";
		bool invertSelection;
		bool enableAppearanceFocusedRow;
		bool enableAppearanceFocusedCell;
		bool multiSelect;
		bool useIndicatorForSelection;
		/// <summary>
		/// useIndicatorForSelection is not assigned here; it keeps the false default of a bool
		/// field, which matches its DefaultValue attribute.
		/// </summary>
		public TreeListOptionsSelection() {
			this.enableAppearanceFocusedRow = this.enableAppearanceFocusedCell = true;
			this.invertSelection = this.multiSelect = false;
		}
		[Description("Gets or sets whether the appearance settings for the focused node are enabled."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool EnableAppearanceFocusedRow {
			get { return enableAppearanceFocusedRow; }
			set {
				if(EnableAppearanceFocusedRow == value) return;
				enableAppearanceFocusedRow = value;
				BooleanChanged(EnableAppearanceFocusedRowName, EnableAppearanceFocusedRow);
			}
		}
		[Description("Gets or sets whether the appearance settings for the focused cell are enabled."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool EnableAppearanceFocusedCell {
			get { return enableAppearanceFocusedCell; }
			set {
				if(EnableAppearanceFocusedCell == value) return;
				enableAppearanceFocusedCell = value;
				BooleanChanged(EnableAppearanceFocusedCellName, EnableAppearanceFocusedCell);
			}
		}
		[Description("Gets or sets whether the focused style is applied to the focused cell only or to all the cells except for the focused one."), XtraSerializableProperty, DefaultValue(false)]
		public virtual bool InvertSelection {
			get { return invertSelection; }
			set {
				if(InvertSelection == value) return;
				invertSelection = value;
				BooleanChanged(InvertSelectionName, InvertSelection);
			}
		}
		[Description("Gets or sets whether multiple nodes can be selected."), XtraSerializableProperty, DefaultValue(false)]
		public virtual bool MultiSelect {
			get { return multiSelect; }
			set {
				if(MultiSelect == value) return;
				multiSelect = value;
				BooleanChanged(MultiSelectName, MultiSelect);
			}
		}
		[Description("Gets or sets whether nodes can be selected via the node indicator when the tree list is in multiple selection mode."), XtraSerializableProperty, DefaultValue(false)]
		public virtual bool UseIndicatorForSelection {
			get { return useIndicatorForSelection; }
			set {
				if(UseIndicatorForSelection == value) return;
				useIndicatorForSelection = value;
				BooleanChanged(UseIndicatorForSelectionName, UseIndicatorForSelection);
			}
		}
		/// <summary>
		/// Copies the five selection settings from another TreeListOptionsSelection by writing
		/// fields directly, so no per-setting BooleanChanged call is made. The finally block still
		/// runs EndUpdate when the source is of another type and the method returns early.
		/// </summary>
		public override void Assign(BaseOptions options) {
			BeginUpdate();
			try {
				base.Assign(options);
				TreeListOptionsSelection optionsSelection = options as TreeListOptionsSelection;
				if(optionsSelection == null) return;
				this.invertSelection = optionsSelection.InvertSelection;
				this.enableAppearanceFocusedRow = optionsSelection.EnableAppearanceFocusedRow;
				this.enableAppearanceFocusedCell = optionsSelection.EnableAppearanceFocusedCell;
				this.multiSelect = optionsSelection.MultiSelect;
				this.useIndicatorForSelection = optionsSelection.useIndicatorForSelection;
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Loads only invertSelection and the two focused-appearance settings, each true when its
		/// flag is present; multiSelect and useIndicatorForSelection keep their current values. For
		/// example, flags holding only EnableAppearanceFocusedCell turn focused cell appearance on
		/// and turn inverted selection and focused row appearance off.
		/// </summary>
		internal void ConvertFromFlags(SelectionOptionsFlags flags) {
			BeginUpdate();
			try {
				this.invertSelection = ((flags & SelectionOptionsFlags.InvertSelection) != 0);
				this.enableAppearanceFocusedRow = ((flags & SelectionOptionsFlags.EnableAppearanceFocusedRow) != 0);
				this.enableAppearanceFocusedCell = ((flags & SelectionOptionsFlags.EnableAppearanceFocusedCell) != 0);
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Sets multiple selection without the equality check and BooleanChanged call that the
		/// MultiSelect setter performs, and without BeginUpdate or EndUpdate.
		/// </summary>
		internal void SetMultiSelect(bool value) {
			this.multiSelect = value;
		}
	}
	/// <summary>
	/// Switches for the column header and footer context menus, both enabled by default.
	/// </summary>
	public class TreeListOptionsMenu : BaseTreeListOptions {
		protected internal const string EnableColumnMenuName = "EnableColumnMenu";
		protected internal const string EnableFooterMenuName = "EnableFooterMenu";
		bool enableColumnMenu;
		bool enableFooterMenu;
		public TreeListOptionsMenu() {
			this.enableColumnMenu = this.enableFooterMenu = true;
		}
		[XtraSerializableProperty, DefaultValue(true), Description("Gets or sets whether end users can invoke the column header context menu.")]
		public virtual bool EnableColumnMenu {
			get { return enableColumnMenu; }
			set {
				if(EnableColumnMenu == value) return;
				enableColumnMenu = value;
				BooleanChanged(EnableColumnMenuName, EnableColumnMenu);
			}
		}
		[Description("Gets or sets whether end users can invoke footer context menus."), XtraSerializableProperty, DefaultValue(true)]
		public virtual bool EnableFooterMenu {
			get { return enableFooterMenu; }
			set {
				if(EnableFooterMenu == value) return;
				enableFooterMenu = value;
				BooleanChanged(EnableFooterMenuName, EnableFooterMenu);
			}
		}
		/// <summary>
		/// Copies both menu switches straight into fields between BeginUpdate and EndUpdate. A
		/// source of another type stops right after base.Assign, and EndUpdate still runs.
		/// </summary>
		public override void Assign(BaseOptions options) {
			BeginUpdate();
			try {
				base.Assign(options);
				TreeListOptionsMenu optionsMenu = options as TreeListOptionsMenu;
				if(optionsMenu == null) return;
				this.enableColumnMenu = optionsMenu.EnableColumnMenu;
				this.enableFooterMenu = optionsMenu.EnableFooterMenu;
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Each menu is enabled exactly when its flag is present, so a zero flag value disables
		/// both menus.
		/// </summary>
		internal void ConvertFromFlags(MenuOptionsFlags flags) {
			BeginUpdate();
			try {
				enableColumnMenu = (flags & MenuOptionsFlags.EnableColumnMenu) != 0;
				enableFooterMenu = (flags & MenuOptionsFlags.EnableFooterMenu) != 0;
			}
			finally {
				EndUpdate();
			}
		}
	}
}
