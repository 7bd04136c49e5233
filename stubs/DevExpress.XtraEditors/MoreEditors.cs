// Stand-in for further parts of the third-party DevExpress.XtraEditors library that the callers
// use: button, button/combo/image-combo/spin editors, radio group, popup container, the editor
// registration (Registrator) and the tab control (XtraTab). Plain WinForms controls inside,
// owner-drawn where the library draws; no theme API.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls {
	public class ButtonPressedEventArgs : EventArgs {
		EditorButton button;
		public ButtonPressedEventArgs(EditorButton button) { this.button = button; }
		public EditorButton Button { get { return button; } }
	}
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
	public class EditorButtonCollection : CollectionBase {
		public EditorButton this[int index] { get { return (EditorButton)List[index]; } }
		public int Add(EditorButton button) { return List.Add(button); }
		public void AddRange(EditorButton[] buttons) { foreach(EditorButton b in buttons) Add(b); }
	}
	public class ComboBoxItemCollection : CollectionBase {
		public object this[int index] { get { return List[index]; } set { List[index] = value; } }
		public int Add(object item) { return List.Add(item); }
		public void AddRange(object[] items) { foreach(object o in items) Add(o); }
		public int IndexOf(object item) { return List.IndexOf(item); }
		public bool Contains(object item) { return List.Contains(item); }
		public void Remove(object item) { List.Remove(item); }
	}
	/// <summary>An image combo item: the text shown, the value it stands for, the image index.</summary>
	public class ImageComboBoxItem {
		string description; object value; int imageIndex;
		public ImageComboBoxItem(string description, object value, int imageIndex) { this.description = description; this.value = value; this.imageIndex = imageIndex; }
		public string Description { get { return description; } set { description = value; } }
		public object Value { get { return value; } set { this.value = value; } }
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; } }
		public override string ToString() { return description; }
	}
	public class RadioGroupItem {
		object value; string description;
		public RadioGroupItem(object value, string description) { this.value = value; this.description = description; }
		public object Value { get { return value; } set { this.value = value; } }
		public string Description { get { return description; } set { description = value; } }
	}
	public class RadioGroupItemCollection : CollectionBase {
		public RadioGroupItem this[int index] { get { return (RadioGroupItem)List[index]; } }
		public int Add(RadioGroupItem item) { return List.Add(item); }
		public void AddRange(RadioGroupItem[] items) { foreach(RadioGroupItem i in items) Add(i); }
	}
}

namespace DevExpress.XtraEditors.Repository {
	public class RepositoryItemButtonEdit : RepositoryItemTextEdit {
		EditorButtonCollection buttons = new EditorButtonCollection();
		TextEditStyles textEditStyle = TextEditStyles.Standard;
		BorderStyles buttonsStyle = BorderStyles.Default;
		public override string EditorTypeName { get { return "ButtonEdit"; } }
		public EditorButtonCollection Buttons { get { return buttons; } }
		public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
		public BorderStyles ButtonsStyle { get { return buttonsStyle; } set { buttonsStyle = value; OnPropertiesChanged(); } }
		public event ButtonPressedEventHandler ButtonClick;
		public void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { if(ButtonClick != null) ButtonClick(sender, e); }
		public override BaseEdit CreateEditor() { ButtonEdit edit = new ButtonEdit(); edit.Properties.Assign(this); return edit; }
		public override void Assign(RepositoryItem item) {
			base.Assign(item);
			RepositoryItemButtonEdit b = item as RepositoryItemButtonEdit;
			if(b == null) return;
			textEditStyle = b.textEditStyle; buttonsStyle = b.buttonsStyle;
			buttons.Clear(); foreach(EditorButton eb in b.buttons) buttons.Add(eb);
			ButtonClick = b.ButtonClick;
		}
	}
	public class RepositoryItemComboBox : RepositoryItemButtonEdit {
		ComboBoxItemCollection items = new ComboBoxItemCollection();
		public override string EditorTypeName { get { return "ComboBoxEdit"; } }
		public ComboBoxItemCollection Items { get { return items; } }
		public override BaseEdit CreateEditor() { ComboBoxEdit edit = new ComboBoxEdit(); edit.Properties.Assign(this); return edit; }
		public override void Assign(RepositoryItem item) {
			base.Assign(item);
			RepositoryItemComboBox c = item as RepositoryItemComboBox;
			if(c == null) return;
			items.Clear(); foreach(object o in c.items) items.Add(o);
		}
	}
	/// <summary>A combo whose items carry a value and an image; a value shows as its item's description.</summary>
	public class RepositoryItemImageComboBox : RepositoryItemComboBox {
		object smallImages, largeImages;
		public override string EditorTypeName { get { return "ImageComboBoxEdit"; } }
		public object SmallImages { get { return smallImages; } set { smallImages = value; OnPropertiesChanged(); } }
		public object LargeImages { get { return largeImages; } set { largeImages = value; OnPropertiesChanged(); } }
		public ImageComboBoxItem GetItem(object value) {
			foreach(object o in Items) { ImageComboBoxItem i = o as ImageComboBoxItem; if(i != null && Equals(i.Value, value)) return i; }
			return null;
		}
		public override string GetDisplayText(FormatInfo format, object editValue) {
			ImageComboBoxItem item = GetItem(editValue);
			return item != null ? item.Description : base.GetDisplayText(format, editValue);
		}
	}
	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit {
		/// <summary>
		/// MaxValue starts at 100 here, matching the default range of the inner NumericUpDown. In
		/// DevExpress both limits start at 0, and 0 for both means the value is not limited. This
		/// stub has no such case, so a MinValue and MaxValue of 0 pin the spinner to 0.
		/// </summary>
		decimal minValue, maxValue = 100, increment = 1;
		public override string EditorTypeName { get { return "SpinEdit"; } }
		public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
		public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
		public decimal Increment { get { return increment; } set { increment = value; OnPropertiesChanged(); } }
		/// <summary>
		/// This is a public field, where DevExpress exposes IsFloatValue as a property that lets
		/// the editor take fractional values. Nothing in this stub reads it, so the inner
		/// NumericUpDown keeps its default of no decimal places whatever the field holds.
		/// </summary>
		public bool IsFloatValue = true;
	}
	public class RepositoryItemRadioGroup : RepositoryItem {
		RadioGroupItemCollection items = new RadioGroupItemCollection();
		public override string EditorTypeName { get { return "RadioGroup"; } }
		public RadioGroupItemCollection Items { get { return items; } }
	}
}

namespace DevExpress.XtraEditors.Registrator {
	/// <summary>One editor kind: its name, editor, repository item, view info and painter types.</summary>
	public class EditorClassInfo {
		string name; Type editorType, propertiesType, viewInfoType; BaseEditPainter painter; bool designTimeVisible;
		public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible) {
			this.name = name; this.editorType = editorType; this.propertiesType = propertiesType; this.viewInfoType = viewInfoType; this.painter = painter; this.designTimeVisible = designTimeVisible;
		}
		public string Name { get { return name; } }
		public Type EditorType { get { return editorType; } }
		public Type PropertiesType { get { return propertiesType; } }
		public Type ViewInfoType { get { return viewInfoType; } }
		public BaseEditPainter Painter { get { return painter; } }
		public bool DesignTimeVisible { get { return designTimeVisible; } }
	}
	public class EditorClassInfoCollection : CollectionBase {
		public EditorClassInfo this[int index] { get { return (EditorClassInfo)List[index]; } }
		public EditorClassInfo this[string name] { get { foreach(EditorClassInfo i in List) if(i.Name == name) return i; return null; } }
		public int Add(EditorClassInfo info) {
			EditorClassInfo old = this[info.Name];
			if(old != null) List.Remove(old);
			return List.Add(info);
		}
	}
	/// <summary>The registered editor kinds.</summary>
	public class EditorRegistrationInfo {
		static EditorRegistrationInfo defaultInfo = new EditorRegistrationInfo();
		public static EditorRegistrationInfo Default { get { return defaultInfo; } }
		EditorClassInfoCollection editors = new EditorClassInfoCollection();
		public EditorClassInfoCollection Editors { get { return editors; } }
	}
}

namespace DevExpress.XtraEditors {
	/// <summary>A flat owner-drawn push button.</summary>
	public class SimpleButton : Button {
		UserLookAndFeel lookAndFeel;
		public SimpleButton() { lookAndFeel = new UserLookAndFeel(this); FlatStyle = FlatStyle.Flat; }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		/// <summary>The size the caption needs with the button's margins.</summary>
		public Size CalcBestSize() {
			using(Graphics g = CreateGraphics()) {
				SizeF s = g.MeasureString(Text, Font);
				return new Size((int)Math.Ceiling(s.Width) + 16, Math.Max(Height, (int)Math.Ceiling(s.Height) + 8));
			}
		}
	}

	/// <summary>Text editor with buttons at its right; a button click raises the properties' ButtonClick.</summary>
	public class ButtonEdit : TextEdit {
		Panel buttonPanel = new Panel();
		public ButtonEdit() {
			buttonPanel.Dock = DockStyle.Right;
			buttonPanel.Width = 0;
			Controls.Add(buttonPanel);
			Properties.PropertiesChanged += delegate { CreateButtons(); };
		}
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }
		public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
		protected override void OnCreateControl() { base.OnCreateControl(); CreateButtons(); }
		void CreateButtons() {
			buttonPanel.Controls.Clear();
			int width = 0;
			foreach(EditorButton eb in Properties.Buttons) {
				if(!eb.Visible) continue;
				Button b = new Button();
				b.FlatStyle = FlatStyle.Flat;
				// Combo and ellipsis buttons become flat WinForms buttons 18 pixels wide showing
				// the text "v" or "...". DevExpress draws these button kinds as glyphs through its
				// painters instead.
				b.Text = eb.Kind == ButtonPredefines.Combo ? "v" : eb.Kind == ButtonPredefines.Ellipsis ? "..." : eb.Caption;
				b.Image = eb.Image;
				b.Width = 18; b.Dock = DockStyle.Left;
				EditorButton button = eb;
				b.Click += delegate { OnButtonClick(button); };
				buttonPanel.Controls.Add(b);
				width += b.Width;
			}
			buttonPanel.Width = width;
		}
		protected virtual void OnButtonClick(EditorButton button) { Properties.RaiseButtonClick(this, new ButtonPressedEventArgs(button)); }
	}

	/// <summary>A drop-down list editor: a WinForms ComboBox inside.</summary>
	public class ComboBoxEdit : BaseEdit {
		ComboBox box = new ComboBox();
		public ComboBoxEdit() {
			box.Dock = DockStyle.Fill;
			box.SelectedIndexChanged += delegate { EditValue = box.SelectedItem; };
			Controls.Add(box);
			Properties.PropertiesChanged += delegate { SyncItems(); };
		}
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
		public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
		protected override void OnCreateControl() { base.OnCreateControl(); SyncItems(); }
		void SyncItems() {
			box.Items.Clear();
			foreach(object o in Properties.Items) box.Items.Add(o);
			box.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			if(EditValue != null) box.SelectedItem = EditValue;
		}
		public object SelectedItem {
			get { return Properties.Items.Contains(EditValue) ? EditValue : null; }
			set { EditValue = value; box.SelectedItem = value; }
		}
		public int SelectedIndex { get { return Properties.Items.IndexOf(EditValue); } set { SelectedItem = value < 0 || value >= Properties.Items.Count ? null : Properties.Items[value]; } }
		public override object EditValue {
			get { return base.EditValue; }
			set { base.EditValue = value; if(box.Items.Contains(value) && box.SelectedItem != value) box.SelectedItem = value; }
		}
	}

	/// <summary>A number editor: a WinForms NumericUpDown inside.</summary>
	public class SpinEdit : BaseEdit {
		NumericUpDown box = new NumericUpDown();
		public SpinEdit() {
			box.Dock = DockStyle.Fill;
			box.ValueChanged += delegate { EditValue = box.Value; };
			Controls.Add(box);
			Properties.PropertiesChanged += delegate { box.Minimum = Properties.MinValue; box.Maximum = Properties.MaxValue; box.Increment = Properties.Increment; };
			box.Minimum = Properties.MinValue; box.Maximum = Properties.MaxValue;
		}
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }
		public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }
		public decimal Value { get { return box.Value; } set { box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value)); } }
	}

	/// <summary>A group of radio buttons, one per item; EditValue is the checked item's value.</summary>
	public class RadioGroup : BaseEdit {
		public RadioGroup() { Properties.PropertiesChanged += delegate { CreateButtons(); }; }
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemRadioGroup(); }
		public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }
		protected override void OnCreateControl() { base.OnCreateControl(); CreateButtons(); }
		void CreateButtons() {
			Controls.Clear();
			int y = 2;
			foreach(RadioGroupItem item in Properties.Items) {
				RadioButton rb = new RadioButton();
				rb.Text = item.Description; rb.Tag = item; rb.SetBounds(4, y, Math.Max(10, Width - 8), 18);
				rb.Checked = Equals(item.Value, EditValue);
				RadioGroupItem it = item;
				rb.CheckedChanged += delegate { if(rb.Checked) EditValue = it.Value; };
				Controls.Add(rb);
				y += 20;
			}
		}
		public int SelectedIndex {
			get { for(int i = 0; i < Properties.Items.Count; i++) if(Equals(Properties.Items[i].Value, EditValue)) return i; return -1; }
			set { EditValue = value < 0 || value >= Properties.Items.Count ? null : Properties.Items[value].Value; CreateButtons(); }
		}
	}

	/// <summary>A panel shown in a popup of a popup-container editor.</summary>
	public class PopupContainerControl : Panel {
		UserLookAndFeel lookAndFeel;
		public PopupContainerControl() { lookAndFeel = new UserLookAndFeel(this); BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		BaseEdit ownerEdit;
		/// <summary>The editor whose popup shows this panel.</summary>
		public BaseEdit OwnerEdit { get { return ownerEdit; } set { ownerEdit = value; } }
	}
}

namespace DevExpress.XtraTab {
	public class TabPageChangedEventArgs : EventArgs {
		XtraTabPage prevPage, page;
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { this.prevPage = prevPage; this.page = page; }
		public XtraTabPage PrevPage { get { return prevPage; } }
		public XtraTabPage Page { get { return page; } }
	}
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class XtraTabPage : TabPage {
		public XtraTabPage() { }
		public XtraTabPage(string text) : base(text) { }
	}
	public class XtraTabPageCollection : IEnumerable {
		XtraTabControl owner;
		internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
		public int Count { get { return owner.Inner.TabPages.Count; } }
		public XtraTabPage this[int index] { get { return (XtraTabPage)owner.Inner.TabPages[index]; } }
		public void Add(XtraTabPage page) { owner.Inner.TabPages.Add(page); }
		public XtraTabPage Add(string text) { XtraTabPage page = new XtraTabPage(text); Add(page); return page; }
		public void AddRange(XtraTabPage[] pages) { foreach(XtraTabPage p in pages) Add(p); }
		public void Remove(XtraTabPage page) { owner.Inner.TabPages.Remove(page); }
		public void Clear() { owner.Inner.TabPages.Clear(); }
		public int IndexOf(XtraTabPage page) { return owner.Inner.TabPages.IndexOf(page); }
		public bool Contains(XtraTabPage page) { return owner.Inner.TabPages.Contains(page); }
		public IEnumerator GetEnumerator() { return owner.Inner.TabPages.GetEnumerator(); }
	}
	/// <summary>A tab control: a WinForms TabControl inside; SelectedPageChanged reports the page switch.</summary>
	public class XtraTabControl : Control, ISupportInitialize {
		TabControl inner = new TabControl();
		XtraTabPageCollection pages;
		UserLookAndFeel lookAndFeel;
		XtraTabPage lastPage;
		public event TabPageChangedEventHandler SelectedPageChanged;
		public XtraTabControl() {
			lookAndFeel = new UserLookAndFeel(this);
			pages = new XtraTabPageCollection(this);
			inner.Dock = DockStyle.Fill;
			inner.SelectedIndexChanged += delegate { OnSelectedPageChanged(); };
			Controls.Add(inner);
		}
		internal TabControl Inner { get { return inner; } }
		public XtraTabPageCollection TabPages { get { return pages; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public object Images { get { return inner.ImageList; } set { inner.ImageList = value as ImageList; } }
		public XtraTabPage SelectedTabPage { get { return (XtraTabPage)inner.SelectedTab; } set { inner.SelectedTab = value; } }
		public int SelectedTabPageIndex { get { return inner.SelectedIndex; } set { inner.SelectedIndex = value; } }
		/// <summary>
		/// BeginInit and EndInit do nothing in this stub. DevExpress's XtraTabControl uses this
		/// pair to hold back layout and updates while the designer sets its properties.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }
		void OnSelectedPageChanged() {
			XtraTabPage page = SelectedTabPage;
			if(page == lastPage) return;
			XtraTabPage prev = lastPage;
			lastPage = page;
			if(SelectedPageChanged != null) SelectedPageChanged(this, new TabPageChangedEventArgs(prev, page));
		}
	}
}
