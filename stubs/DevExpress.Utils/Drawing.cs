// Stand-in for DevExpress.Utils.Drawing of the third-party DevExpress.Utils library: a graphics
// cache and the owner-drawn element painters (header, footer, open/close button) drawn with
// plain System.Drawing calls (no theme API).
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing {
	[Flags]
	public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
	public enum LinePosition { None, Left, Right, Top, Bottom, Center }

	/// <summary>Holds a Graphics and hands out brushes and pens it keeps until disposed.</summary>
	public class GraphicsCache : IDisposable {
		Graphics graphics;
		PaintEventArgs paintArgs;
		Hashtable brushes = new Hashtable(), pens = new Hashtable();
		public GraphicsCache(Graphics g) { graphics = g; }
		public GraphicsCache(PaintEventArgs e) { paintArgs = e; graphics = e.Graphics; }
		public GraphicsCache(DXPaintEventArgs e) { paintArgs = e.PaintArgs; graphics = e.Graphics; }
		public Graphics Graphics { get { return graphics; } }
		public PaintEventArgs PaintArgs { get { return paintArgs; } }
		public Rectangle ClipRectangle { get { return paintArgs == null ? Rectangle.Round(graphics.VisibleClipBounds) : paintArgs.ClipRectangle; } }
		public Brush GetSolidBrush(Color color) {
			SolidBrush b = (SolidBrush)brushes[color];
			if(b == null) brushes[color] = b = new SolidBrush(color);
			return b;
		}
		public Pen GetPen(Color color) { return GetPen(color, 1); }
		public Pen GetPen(Color color, int width) {
			string key = color.ToArgb() + ":" + width;
			Pen p = (Pen)pens[key];
			if(p == null) pens[key] = p = new Pen(color, width);
			return p;
		}
		public void FillRectangle(Brush brush, Rectangle r) { graphics.FillRectangle(brush, r); }
		public void FillRectangle(Color color, Rectangle r) { graphics.FillRectangle(GetSolidBrush(color), r); }
		public void DrawRectangle(Pen pen, Rectangle r) { graphics.DrawRectangle(pen, r); }
		public void DrawString(string text, Font font, Brush brush, Rectangle r, StringFormat format) { graphics.DrawString(text, font, brush, r, format); }
		public SizeF CalcTextSize(string text, Font font, StringFormat format, int maxWidth) { return graphics.MeasureString(text, font, maxWidth, format); }
		public void Dispose() {
			foreach(Brush b in brushes.Values) b.Dispose();
			foreach(Pen p in pens.Values) p.Dispose();
			brushes.Clear(); pens.Clear();
		}
	}

	/// <summary>Paint arguments of a control that paints itself through a GraphicsCache.</summary>
	public class DXPaintEventArgs : EventArgs {
		PaintEventArgs e;
		public DXPaintEventArgs(PaintEventArgs e) { this.e = e; }
		public PaintEventArgs PaintArgs { get { return e; } }
		public Graphics Graphics { get { return e.Graphics; } }
		public Rectangle ClipRectangle { get { return e.ClipRectangle; } }
	}

	public class ObjectInfoArgs {
		Rectangle bounds;
		GraphicsCache cache;
		ObjectState state;
		public ObjectInfoArgs() { }
		public ObjectInfoArgs(GraphicsCache cache) { this.cache = cache; }
		public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) { this.cache = cache; this.bounds = bounds; this.state = state; }
		public virtual Rectangle Bounds { get { return bounds; } set { bounds = value; } }
		public GraphicsCache Cache { get { return cache; } set { cache = value; } }
		Graphics graphics;
		public Graphics Graphics { get { return graphics != null ? graphics : cache == null ? null : cache.Graphics; } set { graphics = value; } }
		public ObjectState State { get { return state; } set { state = value; } }
		public virtual void OffsetContent(int x, int y) { bounds.Offset(x, y); }
	}

	public class GraphicsInfoArgs : ObjectInfoArgs {
		public GraphicsInfoArgs() { }
		public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) { }
	}

	/// <summary>Element drawn with a ViewStyle.</summary>
	public class StyleObjectInfoArgs : ObjectInfoArgs {
		ViewStyle style;
		AppearanceObject appearance;
		public StyleObjectInfoArgs() { }
		public StyleObjectInfoArgs(GraphicsCache cache) : base(cache) { }
		public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ViewStyle style) : this(cache, bounds, style, ObjectState.Normal) { }
		public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ViewStyle style, ObjectState state) : base(cache, bounds, state) { this.style = style; }
		public ViewStyle Style { get { return style; } set { style = value; } }
		public AppearanceObject Appearance { get { if(appearance == null) appearance = new AppearanceObject(); return appearance; } set { appearance = value; } }
		public Color BackColor { get { return style != null ? style.BackColor : Appearance.BackColor; } }
		public Color ForeColor { get { return style != null ? style.ForeColor : Appearance.ForeColor; } }
		public Font Font { get { return style != null ? style.Font : Appearance.Font; } }
	}

	public class DrawElementInfo {
		ObjectPainter painter; ObjectInfoArgs elementInfo;
		public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs elementInfo) { this.painter = painter; this.elementInfo = elementInfo; }
		public ObjectPainter ElementPainter { get { return painter; } }
		public ObjectInfoArgs ElementInfo { get { return elementInfo; } }
	}
	public class DrawElementInfoCollection : CollectionBase {
		public DrawElementInfo this[int index] { get { return (DrawElementInfo)List[index]; } }
		public int Add(DrawElementInfo info) { return List.Add(info); }
	}

	/// <summary>Column header: caption, sort glyph as an inner element.</summary>
	public class HeaderObjectInfoArgs : StyleObjectInfoArgs {
		string caption = string.Empty;
		DrawElementInfoCollection innerElements = new DrawElementInfoCollection();
		public HeaderObjectInfoArgs() { }
		public HeaderObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ViewStyle style) : base(cache, bounds, style) { }
		public string Caption { get { return caption; } set { caption = value == null ? string.Empty : value; } }
		public DrawElementInfoCollection InnerElements { get { return innerElements; } }
		public Rectangle CaptionRect { get { return Rectangle.Inflate(Bounds, -3, 0); } }
		public bool IsTopMost, HeaderPosition;
	}

	public class FooterPanelInfoArgs : StyleObjectInfoArgs {
		LinePosition vertLine, horzLine;
		int lineCount, cellHeight;
		public FooterPanelInfoArgs(GraphicsCache cache, int lineCount, int cellHeight) : base(cache) { this.lineCount = lineCount; this.cellHeight = cellHeight; }
		public FooterPanelInfoArgs(GraphicsCache cache, ViewStyle style, Rectangle bounds, LinePosition vertLine, LinePosition horzLine) : base(cache, bounds, style) { this.vertLine = vertLine; this.horzLine = horzLine; lineCount = 1; }
		public int LineCount { get { return lineCount; } set { lineCount = value; } }
		public int CellHeight { get { return cellHeight; } set { cellHeight = value; } }
		public ArrayList Cells = new ArrayList();
	}

	public class FooterCellInfoArgs : StyleObjectInfoArgs {
		string displayText = string.Empty;
		public FooterCellInfoArgs(GraphicsCache cache) : base(cache) { }
		public string DisplayText { get { return displayText; } set { displayText = value == null ? string.Empty : value; } }
	}

	public class OpenCloseButtonInfoArgs : StyleObjectInfoArgs {
		bool opened;
		public OpenCloseButtonInfoArgs(GraphicsCache cache, Rectangle bounds, bool opened, ViewStyle style, ObjectState state) : base(cache, bounds, style, state) { this.opened = opened; }
		public OpenCloseButtonInfoArgs(GraphicsCache cache) : base(cache) { }
		public bool Opened { get { return opened; } set { opened = value; } }
	}

	/// <summary>Draws one kind of element and measures it.</summary>
	public class ObjectPainter {
		public virtual void DrawObject(ObjectInfoArgs e) { }
		public virtual Size CalcObjectMinSize(ObjectInfoArgs e) { return new Size(4, 4); }
		public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return new Rectangle(Point.Empty, CalcObjectMinSize(e)); }
		public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) { return e.Bounds; }
		/// <summary>The bounds an element needs around the given client area (its Bounds).</summary>
		public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e) { return Rectangle.Inflate(e.Bounds, 1, 1); }
		public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return Rectangle.Inflate(e.Bounds, -1, -1); }
		public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e) {
			GraphicsCache old = e.Cache;
			e.Cache = cache;
			try { painter.DrawObject(e); } finally { e.Cache = old; }
		}
		protected static Color Back(ObjectInfoArgs e, Color def) {
			StyleObjectInfoArgs s = e as StyleObjectInfoArgs;
			Color c = s == null ? Color.Empty : s.BackColor;
			return c.IsEmpty ? def : c;
		}
		protected static Color Fore(ObjectInfoArgs e, Color def) {
			StyleObjectInfoArgs s = e as StyleObjectInfoArgs;
			Color c = s == null ? Color.Empty : s.ForeColor;
			return c.IsEmpty ? def : c;
		}
		protected static Font FontOf(ObjectInfoArgs e) {
			StyleObjectInfoArgs s = e as StyleObjectInfoArgs;
			return s == null ? Control.DefaultFont : s.Font;
		}
	}

	public class StyleObjectPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			e.Cache.FillRectangle(Back(e, SystemColors.Window), e.Bounds);
		}
	}

	/// <summary>Flat raised header box with a caption; pressed headers are drawn sunken.</summary>
	public class HeaderObjectPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			HeaderObjectInfoArgs h = (HeaderObjectInfoArgs)e;
			Rectangle r = e.Bounds;
			if(r.Width <= 0 || r.Height <= 0) return;
			bool pressed = (e.State & ObjectState.Pressed) != 0, hot = (e.State & ObjectState.Hot) != 0;
			Color back = Back(e, SystemColors.Control);
			if(hot) back = ControlPaint.Light(back);
			e.Cache.FillRectangle(back, r);
			ControlPaint.DrawBorder3D(e.Graphics, r, pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
			Rectangle text = Rectangle.Inflate(r, -3, -1);
			if(pressed) text.Offset(1, 1);
			using(StringFormat sf = new StringFormat(StringFormatFlags.NoWrap)) {
				sf.LineAlignment = StringAlignment.Center; sf.Trimming = StringTrimming.EllipsisCharacter;
				if(h.Style != null) sf.Alignment = h.Style.HAlignment == HorzAlignment.Center ? StringAlignment.Center : h.Style.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
				e.Graphics.DrawString(h.Caption, FontOf(e), e.Cache.GetSolidBrush(Fore(e, SystemColors.ControlText)), text, sf);
			}
			foreach(DrawElementInfo inner in h.InnerElements) inner.ElementPainter.DrawObject(inner.ElementInfo);
		}
		public override Size CalcObjectMinSize(ObjectInfoArgs e) {
			HeaderObjectInfoArgs h = (HeaderObjectInfoArgs)e;
			Graphics g = e.Graphics;
			bool own = g == null;
			if(own) g = Graphics.FromImage(new Bitmap(1, 1));
			try {
				SizeF s = g.MeasureString(h.Caption.Length == 0 ? "Wg" : h.Caption, FontOf(e));
				return new Size((int)Math.Ceiling(s.Width) + 8, (int)Math.Ceiling(s.Height) + 6);
			}
			finally { if(own) g.Dispose(); }
		}
	}

	/// <summary>Footer panel and footer cells: sunken boxes with text.</summary>
	public class FooterPanelPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			e.Cache.FillRectangle(Back(e, SystemColors.Control), e.Bounds);
			ControlPaint.DrawBorder3D(e.Graphics, e.Bounds, Border3DStyle.RaisedInner);
		}
	}
	public class FooterCellPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			FooterCellInfoArgs f = (FooterCellInfoArgs)e;
			ControlPaint.DrawBorder3D(e.Graphics, e.Bounds, Border3DStyle.SunkenOuter);
			using(StringFormat sf = new StringFormat(StringFormatFlags.NoWrap)) {
				sf.LineAlignment = StringAlignment.Center; sf.Alignment = StringAlignment.Far; sf.Trimming = StringTrimming.EllipsisCharacter;
				e.Graphics.DrawString(f.DisplayText, FontOf(e), e.Cache.GetSolidBrush(Fore(e, SystemColors.ControlText)), Rectangle.Inflate(e.Bounds, -2, -1), sf);
			}
		}
		public override Size CalcObjectMinSize(ObjectInfoArgs e) { return new Size(10, Control.DefaultFont.Height + 4); }
	}

	/// <summary>The expand button of a tree node: a box with a minus (opened) or plus (closed).</summary>
	public class OpenCloseButtonPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			OpenCloseButtonInfoArgs b = (OpenCloseButtonInfoArgs)e;
			Rectangle r = e.Bounds;
			r.Width--; r.Height--;
			Graphics g = e.Graphics;
			g.FillRectangle(e.Cache.GetSolidBrush(SystemColors.Window), r);
			g.DrawRectangle(e.Cache.GetPen(SystemColors.ControlDark), r);
			Pen p = e.Cache.GetPen(Fore(e, SystemColors.ControlText));
			int my = r.Top + r.Height / 2, mx = r.Left + r.Width / 2;
			g.DrawLine(p, r.Left + 2, my, r.Right - 2, my);
			if(!b.Opened) g.DrawLine(p, mx, r.Top + 2, mx, r.Bottom - 2);
		}
		public override Size CalcObjectMinSize(ObjectInfoArgs e) { return new Size(9, 9); }
	}

	/// <summary>Sort glyph: a small triangle.</summary>
	public class SortedShapeObjectInfoArgs : ObjectInfoArgs {
		public bool Ascending = true;
	}
	public class SortedShapeObjectPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			SortedShapeObjectInfoArgs s = (SortedShapeObjectInfoArgs)e;
			Rectangle r = e.Bounds;
			Point[] pts = s.Ascending
				? new Point[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Left + r.Width / 2, r.Top) }
				: new Point[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + r.Width / 2, r.Bottom) };
			e.Graphics.FillPolygon(e.Cache.GetSolidBrush(SystemColors.ControlDark), pts);
		}
		public override Size CalcObjectMinSize(ObjectInfoArgs e) { return new Size(8, 7); }
	}

	/// <summary>Check box drawn in a cell or node.</summary>
	public class CheckObjectInfoArgs : StyleObjectInfoArgs {
		public CheckState CheckState;
		public CheckObjectInfoArgs(GraphicsCache cache) : base(cache) { }
	}
	public class CheckObjectPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			CheckObjectInfoArgs c = (CheckObjectInfoArgs)e;
			ButtonState bs = c.CheckState == CheckState.Checked ? ButtonState.Checked : c.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
			ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, bs | ButtonState.Flat);
		}
		public override Size CalcObjectMinSize(ObjectInfoArgs e) { return new Size(13, 13); }
	}
}
