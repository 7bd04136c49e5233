// Stand-in for the parts of the third-party DevExpress.XtraEditors library that the tree list
// uses: the editor container base class and its in-place editor helper, repository items,
// editor view infos and painters, editors (text, check), navigator interfaces and scroll bars.
// Everything is owner-drawn or plain WinForms (no theme API).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls {
	public enum BorderStyles { Default, Simple, Style3D, HotFlat, UltraFlat, NoBorder, Flat, Office2003 }
	public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }
	public enum DetailLevel { Minimum, Full }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK, Undo }

	public class ChangingEventArgs : CancelEventArgs {
		object oldValue, newValue;
		public ChangingEventArgs(object oldValue, object newValue) { this.oldValue = oldValue; this.newValue = newValue; }
		public object OldValue { get { return oldValue; } }
		public object NewValue { get { return newValue; } set { newValue = value; } }
	}
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class BaseContainerValidateEditorEventArgs : EventArgs {
		object value; bool valid = true; string errorText = string.Empty;
		public BaseContainerValidateEditorEventArgs(object value) { this.value = value; }
		public object Value { get { return value; } set { this.value = value; } }
		public bool Valid { get { return valid; } set { valid = value; } }
		public string ErrorText { get { return errorText; } set { errorText = value; } }
	}
	public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

	public class InvalidValueExceptionEventArgs : EventArgs {
		Exception exception; object value; string errorText; ExceptionMode mode = ExceptionMode.DisplayError; string windowCaption = "Error";
		public InvalidValueExceptionEventArgs(string errorText, Exception exception, object value) { this.errorText = errorText; this.exception = exception; this.value = value; }
		public Exception Exception { get { return exception; } }
		public object Value { get { return value; } }
		public string ErrorText { get { return errorText; } set { errorText = value; } }
		public string WindowCaption { get { return windowCaption; } set { windowCaption = value; } }
		public ExceptionMode ExceptionMode { get { return mode; } set { mode = value; } }
	}
	public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

	public class EditorValueException : Exception {
		public EditorValueException(string message) : base(message) { }
		public EditorValueException(Exception inner, string message) : base(message, inner) { }
	}

	public class EditorButton {
		ButtonPredefines kind; object tag; string caption = string.Empty; bool visible = true; Image image;
		public EditorButton() { }
		public EditorButton(ButtonPredefines kind) { this.kind = kind; }
		/// <summary>Kind, caption, visibility and image are kept; a Glyph button shows its image.</summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, HorzAlignment imageAlignment,
			Image image, KeyShortcut shortcut, ViewStyle appearance, string toolTip) {
			this.kind = kind; this.caption = caption; this.visible = visible; this.image = image;
		}
		public Image Image { get { return image; } }
		public ButtonPredefines Kind { get { return kind; } set { kind = value; } }
		public object Tag { get { return tag; } set { tag = value; } }
		public string Caption { get { return caption; } set { caption = value; } }
		public bool Visible { get { return visible; } set { visible = value; } }
	}
}

namespace DevExpress.XtraEditors.Drawing {
	public class EditorButtonObjectInfoArgs : StyleObjectInfoArgs {
		EditorButton button;
		public EditorButtonObjectInfoArgs(EditorButton button) { this.button = button; }
		public EditorButton Button { get { return button; } }
	}
	public class ControlGraphicsInfoArgs : GraphicsInfoArgs {
		BaseEditViewInfo viewInfo;
		public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) { this.viewInfo = viewInfo; }
		public BaseEditViewInfo ViewInfo { get { return viewInfo; } }
	}
	/// <summary>Draws an editor's value into its bounds: background, then content.</summary>
	public class BaseEditPainter {
		public virtual void Draw(ControlGraphicsInfoArgs info) {
			BaseEditViewInfo vi = info.ViewInfo;
			AppearanceObject app = vi.PaintAppearance;
			if(app.Options.UseBackColor) info.Cache.FillRectangle(app.BackColor, vi.Bounds);
			DrawContent(info);
		}
		protected virtual void DrawContent(ControlGraphicsInfoArgs info) {
			BaseEditViewInfo vi = info.ViewInfo;
			AppearanceObject app = vi.PaintAppearance;
			Color fore = app.Options.UseForeColor ? app.ForeColor : SystemColors.WindowText;
			using(StringFormat sf = app.GetStringFormat()) {
				if(app.TextOptions.VAlignment == VertAlignment.Default) sf.LineAlignment = StringAlignment.Center;
				info.Graphics.DrawString(vi.DisplayText, app.Font, info.Cache.GetSolidBrush(fore), vi.ContentRect, sf);
			}
		}
	}
	public class CheckEditPainter : BaseEditPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			CheckEditViewInfo vi = (CheckEditViewInfo)info.ViewInfo;
			CheckObjectInfoArgs args = new CheckObjectInfoArgs(info.Cache);
			args.Bounds = vi.CheckRect;
			args.CheckState = vi.CheckState;
			new CheckObjectPainter().DrawObject(args);
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo {
	public class EditHitInfo {
		object hitObject; Point hitPoint;
		public EditHitInfo(Point hitPoint, object hitObject) { this.hitPoint = hitPoint; this.hitObject = hitObject; }
		public object HitObject { get { return hitObject; } }
		public Point HitPoint { get { return hitPoint; } }
	}
	public interface IHeightAdaptable { int CalcHeight(GraphicsCache cache, int width); }

	/// <summary>Layout of a control's content.</summary>
	public class BaseControlViewInfo {
		protected virtual void Assign(BaseControlViewInfo info) { }
		public virtual void Reset() { }
		public virtual bool IsSupportFastViewInfo { get { return true; } }
		public virtual bool DefaultAllowDrawFocusRect { get { return true; } }
	}

	/// <summary>Layout of one editor value: bounds, display text and appearance.</summary>
	public class BaseEditViewInfo : BaseControlViewInfo, IDisposable {
		RepositoryItem item;
		object editValue;
		Rectangle bounds, contentRect;
		AppearanceObject paintAppearance = new AppearanceObject();
		ViewStyle style;
		DetailLevel detailLevel = DetailLevel.Full;
		string errorIconText = string.Empty;
		FormatInfo format = new FormatInfo();
		public BaseEditViewInfo(RepositoryItem item) { this.item = item; }
		public RepositoryItem Item { get { return item; } }
		public virtual object EditValue { get { return editValue; } set { editValue = value; OnEditValueChanged(); } }
		public virtual string DisplayText { get { return item.GetDisplayText(format, editValue); } }
		public Rectangle Bounds { get { return bounds; } set { bounds = value; } }
		public Rectangle ContentRect { get { return contentRect; } }
		public AppearanceObject PaintAppearance { get { return paintAppearance; } set { paintAppearance = value; } }
		public ViewStyle Style { get { return style; } set { style = value; if(value != null) ApplyStyle(value); } }
		public DetailLevel DetailLevel { get { return detailLevel; } set { detailLevel = value; } }
		public string ErrorIconText { get { return errorIconText; } set { errorIconText = value == null ? string.Empty : value; } }
		public FormatInfo Format { get { return format; } }
		public virtual bool IsSupportIncrementalSearch { get { return true; } }
		void ApplyStyle(ViewStyle s) {
			paintAppearance.BeginUpdate();
			if(!s.BackColor.IsEmpty) paintAppearance.BackColor = s.BackColor;
			if(!s.ForeColor.IsEmpty) paintAppearance.ForeColor = s.ForeColor;
			paintAppearance.TextOptions.HAlignment = s.HAlignment;
			paintAppearance.EndUpdate();
		}
		protected virtual void OnEditValueChanged() { }
		public virtual void CalcViewInfo(Graphics g) { CalcViewInfo(g, MouseButtons.None, Point.Empty, bounds); }
		public virtual void CalcViewInfo(Graphics g, MouseButtons buttons, Point mousePosition, Rectangle bounds) {
			this.bounds = bounds;
			contentRect = Rectangle.Inflate(bounds, -2, 0);
			CalcContentRect(contentRect);
		}
		protected virtual void CalcContentRect(Rectangle r) { }
		public virtual EditHitInfo CalcHitInfo(Point p) { return new EditHitInfo(p, null); }
		public virtual Size CalcBestFit(Graphics g) {
			Size s = CalcContentSize(g);
			return new Size(s.Width + 4, s.Height + 2);
		}
		protected virtual Size CalcContentSize(Graphics g) {
			SizeF s = g.MeasureString(DisplayText.Length == 0 ? " " : DisplayText, paintAppearance.Font);
			return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
		}
		public virtual Cursor GetMouseCursor(Point point) { return Cursors.Default; }
		/// <summary>Copies the value and layout of another view info of the same editor.</summary>
		public void AssignFrom(BaseEditViewInfo info) { Assign(info); }
		protected override void Assign(BaseControlViewInfo info) {
			BaseEditViewInfo vi = info as BaseEditViewInfo;
			if(vi == null) return;
			editValue = vi.editValue; bounds = vi.bounds; contentRect = vi.contentRect;
			paintAppearance = vi.paintAppearance; format.Assign(vi.format);
		}
		public virtual void Dispose() { }
	}

	public class CheckEditViewInfo : BaseEditViewInfo {
		Rectangle checkRect;
		public CheckEditViewInfo(RepositoryItemCheckEdit item) : base(item) { }
		public new RepositoryItemCheckEdit Item { get { return (RepositoryItemCheckEdit)base.Item; } }
		public Rectangle CheckRect { get { return checkRect; } }
		public CheckState CheckState { get { return Item.GetCheckState(EditValue); } }
		public override bool IsSupportIncrementalSearch { get { return false; } }
		protected override void CalcContentRect(Rectangle r) {
			int size = Math.Min(13, Math.Max(0, r.Height));
			checkRect = new Rectangle(r.Left + (r.Width - size) / 2, r.Top + (r.Height - size) / 2, size, size);
		}
		/// <summary>
		/// The best fit is a fixed 19 by 17 pixels whatever the caption or font, where DevExpress
		/// measures the check glyph and caption.
		/// </summary>
		public override Size CalcBestFit(Graphics g) { return new Size(19, 17); }
	}
}

namespace DevExpress.XtraEditors.Repository {
	/// <summary>The settings of an editor kind; makes the view info, painter and editor control for a value.</summary>
	public class RepositoryItem : Component, ISupportInitialize {
		string name = string.Empty;
		bool readOnly, autoHeight = true;
		AppearanceObject appearance = new AppearanceObject();
		ViewStyle style;
		int lockInit;
		public event EventHandler PropertiesChanged;
		public virtual string EditorTypeName { get { return "BaseEdit"; } }
		public string Name { get { return name; } set { name = value == null ? string.Empty : value; } }
		public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
		public virtual bool AutoHeight { get { return autoHeight; } set { autoHeight = value; } }
		bool allowFocused = true;
		public bool AllowFocused { get { return allowFocused; } set { allowFocused = value; } }
		bool enabled = true;
		public bool Enabled { get { return enabled; } set { enabled = value; OnPropertiesChanged(); } }
		ViewStyle styleBorder;
		public ViewStyle StyleBorder { get { return styleBorder; } set { styleBorder = value; OnPropertiesChanged(); } }
		BorderStyles borderStyle = BorderStyles.Default;
		public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; OnPropertiesChanged(); } }
		public void BeginUpdate() { lockInit++; }
		public void EndUpdate() { if(--lockInit == 0) OnPropertiesChanged(); }
		public AppearanceObject Appearance { get { return appearance; } }
		public ViewStyle Style { get { return style; } set { style = value; OnPropertiesChanged(); } }
		public bool IsLoading { get { return lockInit != 0; } }
		public virtual void BeginInit() { lockInit++; }
		public virtual void EndInit() { lockInit--; }
		protected void OnPropertiesChanged() { if(lockInit == 0 && PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty); }
		/// <summary>The view info of the editor kind registered under EditorTypeName, else a plain one.</summary>
		public virtual BaseEditViewInfo CreateViewInfo() {
			// The editor kind is looked up in the registry by EditorTypeName, so a subclass that
			// keeps the default "BaseEdit" name gets whatever is registered under it, or a plain
			// BaseEditViewInfo when nothing is.
			DevExpress.XtraEditors.Registrator.EditorClassInfo info = DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors[EditorTypeName];
			if(info != null && info.ViewInfoType != null) return (BaseEditViewInfo)Activator.CreateInstance(info.ViewInfoType, new object[] { this });
			return new BaseEditViewInfo(this);
		}
		public virtual BaseEditPainter CreatePainter() {
			DevExpress.XtraEditors.Registrator.EditorClassInfo info = DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors[EditorTypeName];
			return info != null && info.Painter != null ? info.Painter : new BaseEditPainter();
		}
		public virtual BaseEdit CreateEditor() { TextEdit edit = new TextEdit(); edit.Properties.Assign(this); return edit; }
		public virtual string GetDisplayText(FormatInfo format, object editValue) { return format == null ? Convert.ToString(editValue) : format.GetDisplayText(editValue); }
		/// <summary>
		/// Only ReadOnly, AutoHeight, Style and the appearance are copied here, and Name, Enabled,
		/// AllowFocused, BorderStyle and StyleBorder are not, unlike DevExpress, whose Assign
		/// carries over the item's other settings as well; since CreateEditor builds each in-place
		/// editor through Assign, those settings never reach the editor in this stub.
		/// </summary>
		public virtual void Assign(RepositoryItem item) {
			if(item == null) return;
			readOnly = item.readOnly; autoHeight = item.autoHeight; style = item.style;
			appearance.Assign(item.appearance);
		}
	}
	public class RepositoryItemTextEdit : RepositoryItem {
		public override string EditorTypeName { get { return "TextEdit"; } }
	}
	public class RepositoryItemCheckEdit : RepositoryItem {
		object valueChecked = true, valueUnchecked = false, valueGrayed = null;
		string caption = string.Empty;
		public string Caption { get { return caption; } set { caption = value == null ? string.Empty : value; OnPropertiesChanged(); } }
		public event EventHandler CheckedChanged;
		internal void RaiseCheckedChanged(object sender) { if(CheckedChanged != null) CheckedChanged(sender, EventArgs.Empty); }
		public override string EditorTypeName { get { return "CheckEdit"; } }
		public object ValueChecked { get { return valueChecked; } set { valueChecked = value; } }
		public object ValueUnchecked { get { return valueUnchecked; } set { valueUnchecked = value; } }
		public object ValueGrayed { get { return valueGrayed; } set { valueGrayed = value; } }
		public CheckState GetCheckState(object value) {
			if(Equals(value, valueChecked)) return CheckState.Checked;
			if(Equals(value, valueUnchecked)) return CheckState.Unchecked;
			return CheckState.Indeterminate;
		}
		public object GetNextValue(object value) { return GetCheckState(value) == CheckState.Checked ? valueUnchecked : valueChecked; }
		public override BaseEditViewInfo CreateViewInfo() { return new CheckEditViewInfo(this); }
		public override BaseEditPainter CreatePainter() { return new CheckEditPainter(); }
		public override BaseEdit CreateEditor() { CheckEdit edit = new CheckEdit(); edit.Properties.Assign(this); return edit; }
		public override string GetDisplayText(FormatInfo format, object editValue) { return GetCheckState(editValue).ToString(); }
		public override void Assign(RepositoryItem item) {
			base.Assign(item);
			RepositoryItemCheckEdit c = item as RepositoryItemCheckEdit;
			if(c != null) { valueChecked = c.valueChecked; valueUnchecked = c.valueUnchecked; valueGrayed = c.valueGrayed; }
		}
	}
	public class RepositoryItemCollection : CollectionBase {
		public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
		public int Add(RepositoryItem item) { return List.Add(item); }
		public void AddRange(RepositoryItem[] items) { foreach(RepositoryItem i in items) Add(i); }
	}
	/// <summary>The repository items an editor container uses when a column names none: a check edit for booleans, a text edit for the rest.</summary>
	public class EditorsRepositoryBase {
		Hashtable items = new Hashtable();
		RepositoryItemCollection collection = new RepositoryItemCollection();
		public RepositoryItemCollection Items { get { return collection; } }
		/// <summary>
		/// Every type but bool shares one cached text edit item in this stub, while the DevExpress
		/// default repository also gives other data types, such as DateTime, their own editor
		/// kinds.
		/// </summary>
		public virtual RepositoryItem GetRepositoryItem(Type type) {
			Type key = type == typeof(bool) ? typeof(bool) : typeof(object);
			RepositoryItem item = (RepositoryItem)items[key];
			if(item == null) {
				item = key == typeof(bool) ? (RepositoryItem)new RepositoryItemCheckEdit() : new RepositoryItemTextEdit();
				items[key] = item;
			}
			return item;
		}
	}
	public class PersistentRepository : EditorsRepositoryBase { }
}

namespace DevExpress.XtraEditors {
	public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }
	public interface INavigatorOwner { void UpdateButtons(); }
	public interface INavigatableControl {
		void AddNavigator(INavigatorOwner owner);
		void RemoveNavigator(INavigatorOwner owner);
		int RecordCount { get; }
		int Position { get; }
		bool IsActionEnabled(NavigatorButtonType type);
		void DoAction(NavigatorButtonType type);
	}
	public class NavigatableControlHelper {
		ArrayList navigators = new ArrayList();
		public void AddNavigator(INavigatorOwner owner) { if(!navigators.Contains(owner)) navigators.Add(owner); }
		public void RemoveNavigator(INavigatorOwner owner) { navigators.Remove(owner); }
		public void UpdateButtons() { foreach(INavigatorOwner n in navigators) n.UpdateButtons(); }
	}

	/// <summary>An editor control: holds an edit value, reports changes, can be placed in a container.</summary>
	public class BaseEdit : Control {
		object editValue;
		bool isModified;
		RepositoryItem properties;
		BorderStyles borderStyle = BorderStyles.Default;
		public event ChangingEventHandler EditValueChanging;
		public event EventHandler EditValueChanged, Modified;
		public BaseEdit() { properties = CreateRepositoryItem(); }
		public virtual string EditorTypeName { get { return properties.EditorTypeName; } }
		protected virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
		public RepositoryItem Properties { get { return properties; } }
		public virtual object EditValue {
			get { return editValue; }
			set {
				if(Equals(editValue, value)) return;
				ChangingEventArgs e = new ChangingEventArgs(editValue, value);
				if(EditValueChanging != null) EditValueChanging(this, e);
				if(e.Cancel) return;
				editValue = e.NewValue;
				OnEditValueChanged();
			}
		}
		protected virtual void OnEditValueChanged() {
			isModified = true;
			if(Modified != null) Modified(this, EventArgs.Empty);
			if(EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
			Invalidate();
		}
		public bool IsModified { get { return isModified; } set { isModified = value; } }
		public virtual bool EditorContainsFocus { get { return ContainsFocus; } }
		public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; } }
		/// <summary>
		/// The key is ignored here, so an in-place editor never receives the key that opened it,
		/// unlike DevExpress, where SendKey passes that key on to the editor.
		/// </summary>
		public virtual void SendKey(object message, KeyEventArgs e) { }
	}

	/// <summary>Text editor: a WinForms TextBox inside.</summary>
	public class TextEdit : BaseEdit {
		TextBox box = new TextBox();
		bool syncing;
		public TextEdit() {
			box.BorderStyle = System.Windows.Forms.BorderStyle.None;
			box.Dock = DockStyle.Fill;
			box.TextChanged += delegate { if(!syncing) { syncing = true; try { EditValue = box.Text; } finally { syncing = false; } } };
			box.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
			Controls.Add(box);
		}
		public override object EditValue {
			get { return base.EditValue; }
			set { base.EditValue = value; if(!syncing) { syncing = true; try { box.Text = Convert.ToString(value); } finally { syncing = false; } } }
		}
		public override string Text { get { return box.Text; } set { EditValue = value; } }
		public override bool EditorContainsFocus { get { return box.Focused || base.EditorContainsFocus; } }
		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); box.Focus(); box.SelectAll(); }
	}

	/// <summary>Check editor: an owner-drawn check box; a click or Space toggles the value.</summary>
	public class CheckEdit : BaseEdit {
		public CheckEdit() { SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true); }
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
		public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
		public bool Checked { get { return Properties.GetCheckState(EditValue) == CheckState.Checked; } set { EditValue = value ? Properties.ValueChecked : Properties.ValueUnchecked; } }
		public event EventHandler CheckedChanged;
		protected override void OnEditValueChanged() { base.OnEditValueChanged(); if(CheckedChanged != null) CheckedChanged(this, EventArgs.Empty); Properties.RaiseCheckedChanged(this); }
		public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; Invalidate(); } }
		protected override void OnClick(EventArgs e) { base.OnClick(e); Toggle(); }
		protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); if(e.KeyCode == Keys.Space) Toggle(); }
		void Toggle() { EditValue = Properties.GetNextValue(EditValue); }
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			int size = Math.Min(13, Height);
			Rectangle r = new Rectangle(2, (Height - size) / 2, size, size);
			CheckState cs = Properties.GetCheckState(EditValue);
			ControlPaint.DrawCheckBox(e.Graphics, r, (cs == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
			using(Brush b = new SolidBrush(ForeColor)) e.Graphics.DrawString(Text, Font, b, r.Right + 3, (Height - Font.Height) / 2);
		}
	}

	public interface IScrollBar { UserLookAndFeel LookAndFeel { get; } }
	public class HScrollBar : System.Windows.Forms.HScrollBar, IScrollBar {
		UserLookAndFeel lookAndFeel;
		public HScrollBar() { lookAndFeel = new UserLookAndFeel(this); }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
	}
	public class VScrollBar : System.Windows.Forms.VScrollBar, IScrollBar {
		UserLookAndFeel lookAndFeel;
		public VScrollBar() { lookAndFeel = new UserLookAndFeel(this); }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
	}
}

namespace DevExpress.XtraEditors.Container {
	/// <summary>Where an in-place editor goes and what it shows.</summary>
	public class UpdateEditorInfoArgs {
		bool makeReadOnly; Rectangle bounds; AppearanceObject appearance; object editValue; UserLookAndFeel lookAndFeel; string errorIconText;
		public UpdateEditorInfoArgs(bool makeReadOnly, Rectangle bounds, AppearanceObject appearance, object editValue, UserLookAndFeel lookAndFeel, string errorIconText) {
			this.makeReadOnly = makeReadOnly; this.bounds = bounds; this.appearance = appearance; this.editValue = editValue; this.lookAndFeel = lookAndFeel; this.errorIconText = errorIconText;
		}
		public bool MakeReadOnly { get { return makeReadOnly; } }
		public Rectangle Bounds { get { return bounds; } }
		public AppearanceObject Appearance { get { return appearance; } }
		public object EditValue { get { return editValue; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public string ErrorIconText { get { return errorIconText; } }
	}

	/// <summary>Creates, places, validates and removes the in-place editor of a container.</summary>
	public class ContainerHelper : IDisposable {
		EditorContainer owner;
		BaseEdit activeEditor;
		int internalFocusLock, allowHideException;
		EditorsRepositoryBase defaultRepository = new PersistentRepository();
		public ContainerHelper(EditorContainer owner) { this.owner = owner; }
		public EditorContainer Owner { get { return owner; } }
		public BaseEdit ActiveEditor { get { return activeEditor; } }
		public int InternalFocusLock { get { return internalFocusLock; } }
		public EditorsRepositoryBase DefaultRepository { get { return defaultRepository; } }
		public bool AllowHideException { get { return allowHideException != 0; } }
		public void BeginAllowHideException() { allowHideException++; }
		public void EndAllowHideException() { allowHideException--; }
		/// <summary>
		/// Only the bounds, read-only flag, colours, font and value of the arguments are applied;
		/// the look and feel and the error icon text are left unused in this stub, whereas
		/// DevExpress applies both to the in-place editor.
		/// </summary>
		public virtual void ActivateEditor(RepositoryItem item, UpdateEditorInfoArgs args) {
			DeactivateEditor(false);
			BaseEdit edit = item.CreateEditor();
			// CreateEditor has already copied the repository item's settings, and the ReadOnly set
			// next replaces the item's own flag on that copy with the one the arguments ask for.
			edit.Bounds = args.Bounds;
			edit.Properties.ReadOnly = args.MakeReadOnly;
			if(args.Appearance != null) {
				if(args.Appearance.Options.UseBackColor) edit.BackColor = args.Appearance.BackColor;
				if(args.Appearance.Options.UseForeColor) edit.ForeColor = args.Appearance.ForeColor;
				edit.Font = args.Appearance.Font;
			}
			// The value is set before IsModified is cleared, because setting EditValue marks the
			// editor as modified; a new editor thus starts unmodified, and a value that equals the
			// current one (null at first) raises no change events.
			edit.EditValue = args.EditValue;
			edit.IsModified = false;
			activeEditor = edit;
			OnActivateEditor(edit);
			// The focus lock stays raised while the editor is added and focused, so a container
			// can tell a focus change caused here from one made by the user; the finally block
			// lowers it again even if adding or focusing throws.
			internalFocusLock++;
			try {
				owner.Controls.Add(edit);
				edit.Focus();
			}
			finally { internalFocusLock--; }
		}
		protected virtual void OnActivateEditor(BaseEdit edit) { }
		protected virtual void OnDeactivateEditor(BaseEdit edit) { }
		public virtual void DeactivateEditor(bool setFocus) {
			BaseEdit edit = activeEditor;
			if(edit == null) return;
			// The field is cleared before the handlers run and the control is removed, so a
			// re-entrant call made from OnDeactivateEditor or a focus event finds no active editor
			// and returns at once.
			activeEditor = null;
			OnDeactivateEditor(edit);
			internalFocusLock++;
			try {
				if(setFocus && owner.CanFocus) owner.Focus();
				owner.Controls.Remove(edit);
				edit.Dispose();
			}
			finally { internalFocusLock--; }
		}
		/// <summary>Asks the container whether the editor's value may be posted.</summary>
		public virtual bool ValidateEditor(EditorContainer container) {
			if(activeEditor == null) return true;
			BaseContainerValidateEditorEventArgs e = new BaseContainerValidateEditorEventArgs(activeEditor.EditValue);
			container.RaiseValidatingEditor(e);
			if(!e.Valid) {
				OnInvalidValueException(container, new EditorValueException(e.ErrorText), e.Value);
				return false;
			}
			// A handler may swap the value in the event arguments; that value is written back to
			// the editor, which marks it modified and raises its change events once more.
			if(!Equals(e.Value, activeEditor.EditValue)) activeEditor.EditValue = e.Value;
			return true;
		}
		public virtual void OnInvalidValueException(EditorContainer container, Exception exception, object value) {
			InvalidValueExceptionEventArgs e = new InvalidValueExceptionEventArgs(exception.Message, exception, value);
			container.RaiseInvalidValueException(e);
			// ThrowException rethrows the exception, DisplayError shows a message box, and
			// NoAction and Ignore both do nothing here.
			if(e.ExceptionMode == ExceptionMode.ThrowException) throw exception;
			if(e.ExceptionMode == ExceptionMode.DisplayError) MessageBox.Show(container, e.ErrorText, e.WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		public virtual void Dispose() { DeactivateEditor(false); }
	}
	public class EditorContainerHelper : ContainerHelper {
		public EditorContainerHelper(EditorContainer owner) : base(owner) { }
	}

	/// <summary>A control that shows values through repository items and edits them with an in-place editor.</summary>
	public class EditorContainer : Control, ISupportInitialize {
		EditorContainerHelper helper;
		RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
		int lockInit;
		public EditorContainer() { }
		protected virtual EditorContainerHelper CreateHelper() { return new EditorContainerHelper(this); }
		protected internal EditorContainerHelper EditorHelper { get { if(helper == null) helper = CreateHelper(); return helper; } }
		public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }
		public virtual bool IsLoading { get { return lockInit != 0; } }
		public virtual void BeginInit() { lockInit++; }
		public virtual void EndInit() { if(--lockInit == 0) OnLoaded(); }
		protected virtual void OnLoaded() { }
		public event KeyEventHandler EditorKeyDown;
		public event BaseContainerValidateEditorEventHandler ValidatingEditor;
		public event InvalidValueExceptionEventHandler InvalidValueException;
		protected virtual void RaiseEditorKeyDown(KeyEventArgs e) { if(EditorKeyDown != null) EditorKeyDown(this, e); }
		protected internal virtual void RaiseValidatingEditor(BaseContainerValidateEditorEventArgs e) { if(ValidatingEditor != null) ValidatingEditor(this, e); }
		protected internal virtual void RaiseInvalidValueException(InvalidValueExceptionEventArgs e) { if(InvalidValueException != null) InvalidValueException(this, e); }
		/// <summary>Called when the control loses the mouse capture.</summary>
		protected virtual void OnLostCapture() { }
		protected override void OnMouseCaptureChanged(EventArgs e) { base.OnMouseCaptureChanged(e); if(!Capture) OnLostCapture(); }
		protected override void Dispose(bool disposing) { if(disposing && helper != null) helper.Dispose(); base.Dispose(disposing); }
	}
}
