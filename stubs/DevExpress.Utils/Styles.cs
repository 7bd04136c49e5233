// Stand-in for the style and appearance classes of the third-party DevExpress.Utils library
// (ViewStyle, ViewStyleHashtable, StyleOptions, AppearanceObject, AppearanceHelper, ...):
// plain property bags that tell their owner when they change; the tree list paints from them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils {
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum WordWrap { Default, NoWrap, Wrap }
	public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

	[Flags]
	public enum StyleOptions {
		None = 0, StyleEnabled = 1, UseBackColor = 2, UseForeColor = 4, UseFont = 8, UseImage = 16,
		UseWordWrap = 32, UseDrawEndEllipsis = 64, UseHorzAlignment = 128, UseVertAlignment = 256, UseDrawFocusRect = 512
	}

	public delegate HorzAlignment ViewStyleGetDefaultHorzAlignment();

	/// <summary>A named set of colors, font and alignment; a style falls back on its RealParent for what it does not use itself.</summary>
	public class ViewStyle : ICloneable {
		public static Font DefaultFont { get { return Control.DefaultFont; } }
		public static StyleOptions DefaultStyleOptions { get { return StyleOptions.StyleEnabled; } }
		string styleName, viewName, parentStyleName;
		Font font;
		StyleOptions options;
		bool drawFocusRect, wordWrap, drawEndEllipsis, isInternal;
		HorzAlignment hAlignment;
		VertAlignment vAlignment;
		Image image;
		Color backColor, foreColor, backColor2;
		ViewStyle realParent;
		int lockUpdate;
		public ViewStyleGetDefaultHorzAlignment GetDefaultHorzAlignment;
		public event EventHandler Changed;

		public ViewStyle() : this(string.Empty) { }
		public ViewStyle(string styleName) : this(styleName, null, null, string.Empty, DefaultStyleOptions, false, false, false, HorzAlignment.Default, VertAlignment.Center, null, Color.Empty, Color.Empty) { }
		public ViewStyle(string styleName, string viewName, Font font, string parentStyleName, StyleOptions options, bool drawFocusRect, bool wordWrap, bool drawEndEllipsis,
			HorzAlignment hAlignment, VertAlignment vAlignment, Image image, Color backColor, Color foreColor) {
			this.styleName = styleName; this.viewName = viewName; this.font = font; this.parentStyleName = parentStyleName == null ? string.Empty : parentStyleName;
			this.options = options; this.drawFocusRect = drawFocusRect; this.wordWrap = wordWrap; this.drawEndEllipsis = drawEndEllipsis;
			this.hAlignment = hAlignment; this.vAlignment = vAlignment; this.image = image; this.backColor = backColor; this.foreColor = foreColor;
		}
		bool Use(StyleOptions o) { return (options & StyleOptions.StyleEnabled) != 0 && (options & o) != 0 || realParent == null; }
		public string StyleName { get { return styleName; } set { styleName = value; OnChanged(); } }
		public string ViewName { get { return viewName; } }
		public string ParentStyleName { get { return parentStyleName; } set { parentStyleName = value == null ? string.Empty : value; OnChanged(); } }
		public ViewStyle RealParent { get { return realParent; } set { realParent = value; } }
		public StyleOptions Options { get { return options; } set { if(options == value) return; options = value; OnChanged(); } }
		public Color BackColor {
			get { return (Use(StyleOptions.UseBackColor) || realParent == null) && !backColor.IsEmpty ? backColor : realParent != null ? realParent.BackColor : backColor; }
			set { backColor = value; OnChanged(); }
		}
		public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
		public Color ForeColor {
			get { return (Use(StyleOptions.UseForeColor) || realParent == null) && !foreColor.IsEmpty ? foreColor : realParent != null ? realParent.ForeColor : foreColor; }
			set { foreColor = value; OnChanged(); }
		}
		public Font Font {
			get { if(font != null && (Use(StyleOptions.UseFont) || realParent == null)) return font; return realParent != null ? realParent.Font : DefaultFont; }
			set { font = value; OnChanged(); }
		}
		public Image Image { get { return image; } set { image = value; OnChanged(); } }
		public HorzAlignment HAlignment {
			get {
				if(hAlignment == HorzAlignment.Default && GetDefaultHorzAlignment != null) return GetDefaultHorzAlignment();
				if(hAlignment == HorzAlignment.Default && realParent != null) return realParent.HAlignment;
				return hAlignment;
			}
			set { hAlignment = value; OnChanged(); }
		}
		public VertAlignment VAlignment { get { return vAlignment; } set { vAlignment = value; OnChanged(); } }
		public bool WordWrap { get { return wordWrap; } set { wordWrap = value; OnChanged(); } }
		public bool DrawEndEllipsis { get { return drawEndEllipsis; } set { drawEndEllipsis = value; OnChanged(); } }
		public bool DrawFocusRect { get { return drawFocusRect; } set { drawFocusRect = value; OnChanged(); } }
		public virtual bool CanDelete { get { return !isInternal; } }
		public void SetStyleAsInternal() { isInternal = true; }
		public Brush BackBrush { get { return new SolidBrush(BackColor); } }
		public Brush ForeBrush { get { return new SolidBrush(ForeColor); } }
		public void BeginUpdate() { lockUpdate++; }
		public void CancelUpdate() { lockUpdate--; }
		public void EndUpdate() { if(--lockUpdate == 0) OnChanged(); }
		protected virtual void OnChanged() { if(lockUpdate == 0 && Changed != null) Changed(this, EventArgs.Empty); }
		public StringFormat StringFormat {
			get {
				StringFormat sf = new StringFormat();
				sf.Alignment = ToAlignment(HAlignment);
				sf.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
				if(!WordWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
				sf.Trimming = DrawEndEllipsis ? StringTrimming.EllipsisCharacter : StringTrimming.Character;
				return sf;
			}
		}
		internal static StringAlignment ToAlignment(HorzAlignment a) { return a == HorzAlignment.Center ? StringAlignment.Center : a == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near; }
		public SizeF CalcTextSize(Graphics g, string text, int width) {
			return width > 0 ? g.MeasureString(text, Font, width, StringFormat) : g.MeasureString(text, Font);
		}
		public virtual void AssignTo(ViewStyle dest) {
			dest.BeginUpdate();
			dest.font = font; dest.options = options; dest.drawFocusRect = drawFocusRect; dest.wordWrap = wordWrap; dest.drawEndEllipsis = drawEndEllipsis;
			dest.hAlignment = hAlignment; dest.vAlignment = vAlignment; dest.image = image; dest.backColor = backColor; dest.foreColor = foreColor; dest.backColor2 = backColor2;
			dest.parentStyleName = parentStyleName;
			dest.EndUpdate();
		}
		public bool IsFieldsEqualTo(ViewStyle s) {
			return s != null && Equals(font, s.font) && options == s.options && wordWrap == s.wordWrap && drawEndEllipsis == s.drawEndEllipsis
				&& hAlignment == s.hAlignment && vAlignment == s.vAlignment && backColor == s.backColor && foreColor == s.foreColor && parentStyleName == s.parentStyleName;
		}
		public virtual object Clone() { ViewStyle s = new ViewStyle(styleName); AssignTo(s); return s; }
		public override string ToString() { return styleName; }
	}

	/// <summary>A ViewStyle whose values live in an AppearanceObject: writes through the style change the appearance.</summary>
	public class ViewStyleExAppearance : ViewStyle {
		AppearanceObject appearance;
		public ViewStyleExAppearance(AppearanceObject appearance) : base(string.Empty) {
			base.BackColor = appearance.BackColor; base.ForeColor = appearance.ForeColor; base.Font = appearance.Font;
			base.HAlignment = appearance.TextOptions.HAlignment; base.VAlignment = appearance.TextOptions.VAlignment;
			base.WordWrap = appearance.TextOptions.WordWrap == DevExpress.Utils.WordWrap.Wrap;
			StyleOptions o = StyleOptions.StyleEnabled;
			if(appearance.Options.UseBackColor) o |= StyleOptions.UseBackColor;
			if(appearance.Options.UseForeColor) o |= StyleOptions.UseForeColor;
			if(appearance.Options.UseFont) o |= StyleOptions.UseFont;
			Options = o;
			this.appearance = appearance;
		}
		public AppearanceObject Appearance { get { return appearance; } }
		protected override void OnChanged() {
			base.OnChanged();
			if(appearance == null) return;
			appearance.BackColor = BackColor; appearance.ForeColor = ForeColor;
			appearance.TextOptions.HAlignment = HAlignment;
		}
	}

	public class CheckIsNeedSerializeStyleEventArgs : EventArgs {
		ViewStyle style;
		public bool NeedSerialize = true;
		public CheckIsNeedSerializeStyleEventArgs(ViewStyle style) { this.style = style; }
		public ViewStyle Style { get { return style; } }
	}
	public delegate void CheckIsNeedSerializeStyleEventHandler(object sender, CheckIsNeedSerializeStyleEventArgs e);

	/// <summary>Styles by name.</summary>
	public class ViewStyleHashtable : IEnumerable {
		Hashtable styles = new Hashtable();
		ArrayList order = new ArrayList();
		public event CollectionChangeEventHandler CollectionChanged;
		public event CheckIsNeedSerializeStyleEventHandler IsNeedSerializeStyle;
		public ViewStyle this[string name] {
			get { return name == null ? null : (ViewStyle)styles[name]; }
			set { if(value == null) Remove(name); else AddReplace(name, value); }
		}
		public int Count { get { return styles.Count; } }
		public bool Contains(string name) { return name != null && styles.ContainsKey(name); }
		public ViewStyle Add(string name, string viewName) {
			ViewStyle style = new ViewStyle(name, viewName, null, string.Empty, ViewStyle.DefaultStyleOptions, false, false, false, HorzAlignment.Default, VertAlignment.Center, null, Color.Empty, Color.Empty);
			Add(style);
			return style;
		}
		public void Add(ViewStyle style) {
			if(Contains(style.StyleName)) throw new ArgumentException("The style '" + style.StyleName + "' already exists");
			AddReplace(style);
		}
		public void AddReplace(ViewStyle style) { AddReplace(style.StyleName, style); }
		public void AddReplace(string name, ViewStyle style) {
			if(!styles.ContainsKey(name)) order.Add(name);
			styles[name] = style;
			style.Changed -= new EventHandler(OnStyleChanged);
			style.Changed += new EventHandler(OnStyleChanged);
			Fire(CollectionChangeAction.Add, style);
		}
		public void Remove(string name) {
			ViewStyle style = this[name];
			if(style == null) return;
			styles.Remove(name); order.Remove(name);
			style.Changed -= new EventHandler(OnStyleChanged);
			Fire(CollectionChangeAction.Remove, style);
		}
		public void Clear() {
			foreach(ViewStyle s in styles.Values) s.Changed -= new EventHandler(OnStyleChanged);
			styles.Clear(); order.Clear();
			Fire(CollectionChangeAction.Refresh, null);
		}
		public bool IsNeedSerialize(ViewStyle style) {
			CheckIsNeedSerializeStyleEventArgs e = new CheckIsNeedSerializeStyleEventArgs(style);
			if(IsNeedSerializeStyle != null) IsNeedSerializeStyle(this, e);
			return e.NeedSerialize;
		}
		void OnStyleChanged(object sender, EventArgs e) { Fire(CollectionChangeAction.Refresh, sender); }
		void Fire(CollectionChangeAction action, object element) {
			if(CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(action, element));
		}
		public IEnumerator GetEnumerator() {
			ArrayList list = new ArrayList();
			foreach(string name in order) list.Add(styles[name]);
			return list.GetEnumerator();
		}
	}

	/// <summary>Default values of a named style.</summary>
	public class StyleDefaults {
		public string Name, ParentName;
		public Color BackColor, ForeColor;
		public StyleOptions Options;
		public HorzAlignment HAlignment;
		public StyleDefaults(string name, string parentName, Color backColor, Color foreColor, StyleOptions options, HorzAlignment hAlignment) {
			Name = name; ParentName = parentName; BackColor = backColor; ForeColor = foreColor; Options = options; HAlignment = hAlignment;
		}
		public StyleDefaults(string name, Color backColor, Color foreColor) : this(name, string.Empty, backColor, foreColor, StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseForeColor, HorzAlignment.Default) { }
	}

	public class AppearanceOptions {
		AppearanceObject owner;
		bool useBackColor, useForeColor, useFont, useTextOptions, useBorderColor, useImage;
		internal AppearanceOptions(AppearanceObject owner) { this.owner = owner; }
		bool Set(ref bool f, bool v) { if(f != v) { f = v; owner.OnChanged(); } return v; }
		public bool UseBackColor { get { return useBackColor; } set { Set(ref useBackColor, value); } }
		public bool UseForeColor { get { return useForeColor; } set { Set(ref useForeColor, value); } }
		public bool UseFont { get { return useFont; } set { Set(ref useFont, value); } }
		public bool UseTextOptions { get { return useTextOptions; } set { Set(ref useTextOptions, value); } }
		public bool UseBorderColor { get { return useBorderColor; } set { Set(ref useBorderColor, value); } }
		public bool UseImage { get { return useImage; } set { Set(ref useImage, value); } }
		public void Assign(AppearanceOptions o) {
			useBackColor = o.useBackColor; useForeColor = o.useForeColor; useFont = o.useFont; useTextOptions = o.useTextOptions; useBorderColor = o.useBorderColor; useImage = o.useImage;
		}
		public void Reset() { useBackColor = useForeColor = useFont = useTextOptions = useBorderColor = useImage = false; }
	}

	public class TextOptions {
		AppearanceObject owner;
		HorzAlignment hAlignment; VertAlignment vAlignment; WordWrap wordWrap; Trimming trimming;
		internal TextOptions(AppearanceObject owner) { this.owner = owner; }
		public HorzAlignment HAlignment { get { return hAlignment; } set { hAlignment = value; owner.Options.UseTextOptions = true; owner.OnChanged(); } }
		public VertAlignment VAlignment { get { return vAlignment; } set { vAlignment = value; owner.Options.UseTextOptions = true; owner.OnChanged(); } }
		public WordWrap WordWrap { get { return wordWrap; } set { wordWrap = value; owner.Options.UseTextOptions = true; owner.OnChanged(); } }
		public Trimming Trimming { get { return trimming; } set { trimming = value; owner.Options.UseTextOptions = true; owner.OnChanged(); } }
		public void Assign(TextOptions t) { hAlignment = t.hAlignment; vAlignment = t.vAlignment; wordWrap = t.wordWrap; trimming = t.trimming; }
		public void Reset() { hAlignment = HorzAlignment.Default; vAlignment = VertAlignment.Default; wordWrap = WordWrap.Default; trimming = Trimming.Default; }
		public StringFormat GetStringFormat() {
			StringFormat sf = new StringFormat();
			sf.Alignment = ViewStyle.ToAlignment(hAlignment);
			sf.LineAlignment = vAlignment == VertAlignment.Top ? StringAlignment.Near : vAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
			if(wordWrap != WordWrap.Wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
			sf.Trimming = trimming == Trimming.None ? StringTrimming.None : StringTrimming.EllipsisCharacter;
			return sf;
		}
	}

	/// <summary>Colors, font and text options of one painted element; a value counts only where its Use* option is set.</summary>
	public class AppearanceObject : ICloneable {
		Color backColor, backColor2, foreColor, borderColor;
		Font font;
		Image image;
		AppearanceOptions options;
		TextOptions textOptions;
		int lockUpdate;
		string name;
		public event EventHandler Changed;
		public AppearanceObject() : this(string.Empty) { }
		public AppearanceObject(string name) {
			this.name = name;
			options = new AppearanceOptions(this);
			textOptions = new TextOptions(this);
		}
		public AppearanceObject(AppearanceObject source) : this(source == null ? string.Empty : source.name) { if(source != null) Assign(source); }
		public string Name { get { return name; } }
		public Color BackColor { get { return backColor; } set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); } }
		public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
		public Font Font { get { return font == null ? Control.DefaultFont : font; } set { font = value; options.UseFont = value != null; OnChanged(); } }
		public Image Image { get { return image; } set { image = value; OnChanged(); } }
		public AppearanceOptions Options { get { return options; } }
		public TextOptions TextOptions { get { return textOptions; } }
		public HorzAlignment HAlignment { get { return textOptions.HAlignment; } }
		public Brush GetBackBrush(DevExpress.Utils.Drawing.GraphicsCache cache) { return cache.GetSolidBrush(backColor); }
		public Brush GetForeBrush(DevExpress.Utils.Drawing.GraphicsCache cache) { return cache.GetSolidBrush(foreColor); }
		public Color GetBackColor() { return backColor; }
		public Color GetForeColor() { return foreColor; }
		public Font GetFont() { return Font; }
		public StringFormat GetStringFormat() { return textOptions.GetStringFormat(); }
		/// <summary>
		/// Always false in this stub, which has no Dispose; the library's AppearanceObject is
		/// disposable and reports true once disposed.
		/// </summary>
		public bool IsDisposed { get { return false; } }
		public void BeginUpdate() { lockUpdate++; }
		public void EndUpdate() { if(--lockUpdate == 0) OnChanged(); }
		public void CancelUpdate() { lockUpdate--; }
		internal protected virtual void OnChanged() { if(lockUpdate == 0 && Changed != null) Changed(this, EventArgs.Empty); }
		public virtual void Assign(AppearanceObject source) {
			if(source == null) return;
			BeginUpdate();
			backColor = source.backColor; backColor2 = source.backColor2; foreColor = source.foreColor; borderColor = source.borderColor;
			font = source.font; image = source.image;
			options.Assign(source.options); textOptions.Assign(source.textOptions);
			EndUpdate();
		}
		public virtual void Reset() {
			BeginUpdate();
			backColor = backColor2 = foreColor = borderColor = Color.Empty; font = null; image = null;
			options.Reset(); textOptions.Reset();
			EndUpdate();
		}
		public virtual object Clone() { return new AppearanceObject(this); }
		public Size CalcTextSize(Graphics g, string text, int width) {
			SizeF s = width > 0 ? g.MeasureString(text, Font, width, GetStringFormat()) : g.MeasureString(text, Font);
			return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
		}
		public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds) {
			DrawString(cache, text, bounds, GetForeBrush(cache));
		}
		public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds, Brush brush) {
			using(StringFormat sf = GetStringFormat()) cache.Graphics.DrawString(text, Font, brush, bounds, sf);
		}
		public void FillRectangle(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds) {
			// This stub fills with the plain BackColor and leaves BackColor2 unused, whereas the
			// library's appearance can paint a gradient toward BackColor2.
			if(!backColor.IsEmpty) cache.Graphics.FillRectangle(GetBackBrush(cache), bounds);
		}
		public override string ToString() { return name; }
	}

	/// <summary>Lays a list of appearances over each other: for each value the first appearance that uses it wins.</summary>
	public class AppearanceHelper {
		public static void Combine(AppearanceObject destination, AppearanceObject[] appearances) {
			Combine(destination, appearances, null);
		}
		public static void Combine(AppearanceObject destination, AppearanceObject[] appearances, AppearanceDefault defaults) {
			destination.BeginUpdate();
			try {
				bool back = false, fore = false, font = false, text = false, border = false;
				foreach(AppearanceObject a in appearances) {
					if(a == null) continue;
					if(!back && a.Options.UseBackColor) { destination.BackColor = a.BackColor; destination.BackColor2 = a.BackColor2; back = true; }
					if(!fore && a.Options.UseForeColor) { destination.ForeColor = a.ForeColor; fore = true; }
					if(!font && a.Options.UseFont) { destination.Font = a.Font; font = true; }
					if(!border && a.Options.UseBorderColor) { destination.BorderColor = a.BorderColor; border = true; }
					if(!text && a.Options.UseTextOptions) { destination.TextOptions.Assign(a.TextOptions); destination.Options.UseTextOptions = true; text = true; }
				}
				if(defaults != null) {
					if(!back) destination.BackColor = defaults.BackColor;
					if(!fore) destination.ForeColor = defaults.ForeColor;
					if(!text && defaults.HAlignment != HorzAlignment.Default) destination.TextOptions.HAlignment = defaults.HAlignment;
				}
			}
			finally { destination.EndUpdate(); }
		}
	}

	public class AppearanceDefault {
		public Color ForeColor, BackColor, BorderColor;
		public HorzAlignment HAlignment;
		public AppearanceDefault(Color foreColor, Color backColor) : this(foreColor, backColor, HorzAlignment.Default) { }
		public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment) { ForeColor = foreColor; BackColor = backColor; HAlignment = hAlignment; }
	}

	public interface IAppearanceOwner { bool IsLoading { get; } }

	/// <summary>Named appearances of one control, each a property of the derived collection.</summary>
	public class BaseAppearanceCollection : IDisposable {
		Hashtable appearances = new Hashtable();
		ArrayList order = new ArrayList();
		int lockUpdate;
		public event EventHandler Changed;
		protected AppearanceObject CreateAppearance(string name) {
			AppearanceObject a = new AppearanceObject(name);
			a.Changed += new EventHandler(OnAppearanceChanged);
			appearances[name] = a; order.Add(name);
			return a;
		}
		public AppearanceObject GetAppearance(string name) { return name == null ? null : (AppearanceObject)appearances[name]; }
		public ICollection Names { get { return order; } }
		void OnAppearanceChanged(object sender, EventArgs e) { OnChanged(); }
		protected virtual void OnChanged() { if(lockUpdate == 0 && Changed != null) Changed(this, EventArgs.Empty); }
		public void BeginUpdate() { lockUpdate++; }
		public void EndUpdate() { if(--lockUpdate == 0) OnChanged(); }
		public virtual void Reset() { BeginUpdate(); foreach(AppearanceObject a in appearances.Values) a.Reset(); EndUpdate(); }
		public virtual void Assign(BaseAppearanceCollection source) {
			BeginUpdate();
			foreach(string name in source.order) { AppearanceObject a = GetAppearance(name); if(a != null) a.Assign(source.GetAppearance(name)); }
			EndUpdate();
		}
		/// <summary>
		/// Releases nothing in this stub; the library's collection disposes the appearances it
		/// holds.
		/// </summary>
		public virtual void Dispose() { }
	}
}
