/*
 * Renders a tree list from a precomputed view info in a fixed back-to-front order: empty area,
 * header panel, rows, summary footer, then the border. PaintLink is the painter's only route to
 * the control. It supplies the look-and-feel element painters and forwards every CustomDraw event.
 * TreeListPainter raises an event before each element and skips its own drawing when the handler
 * sets Handled. Header and row drawing clip to their own rectangles and restore the previous clip
 * afterwards. The drag helpers reuse the header and cell drawing on a separate Graphics.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Painter {
	/// <summary>The painter's way back to the tree list: its look-and-feel, images and custom-draw events.</summary>
	public class PaintLink {
		TreeList treeList;
		/// <summary>
		/// Every member reads through this control, so a null argument makes the first use of any
		/// member throw.
		/// </summary>
		public PaintLink(TreeList treeList) { this.treeList = treeList; }
		public TreeList TreeList { get { return treeList; } }
		public DevExpress.LookAndFeel.BaseLookAndFeelPainters ElementPainters { get { return treeList.LookAndFeel.Painter; } }
		/// <summary>
		/// The Raise members are virtual, so a subclass can intercept an event or suppress it
		/// before it reaches the control. The same args object is passed through, so any Handled
		/// flag a handler sets is what the painter checks afterwards.
		/// </summary>
		public virtual void RaiseCustomDrawColumnHeader(CustomDrawColumnHeaderEventArgs e) { treeList.RaiseCustomDrawColumnHeader(e); }
		public virtual void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) { treeList.RaiseCustomDrawNodeCell(e); }
		public virtual void RaiseCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e) { treeList.RaiseCustomDrawNodeButton(e); }
		public virtual void RaiseCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e) { treeList.RaiseCustomDrawNodeIndicator(e); }
		public virtual void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e) { treeList.RaiseCustomDrawNodeImages(e); }
		public virtual void RaiseCustomDrawEmptyArea(CustomDrawEmptyAreaEventArgs e) { treeList.RaiseCustomDrawEmptyArea(e); }
		public virtual void RaiseCustomDrawFooter(CustomDrawEventArgs e) { treeList.RaiseCustomDrawFooter(e); }
		public virtual void RaiseCustomDrawFooterCell(CustomDrawFooterCellEventArgs e) { treeList.RaiseCustomDrawFooterCell(e); }
		public virtual void RaiseCustomDrawNodeIndent(CustomDrawNodeIndentEventArgs e) { treeList.RaiseCustomDrawNodeIndent(e); }
	}

	/// <summary>
	/// Draws the tree list from its view info: empty area, headers, rows (indent and tree lines,
	/// expand buttons, images, cells through their editors' painters, grid lines, focus frame),
	/// row indicator and summary footer. Each element can be drawn by a CustomDraw* handler instead.
	/// </summary>
	public class TreeListPainter : IDisposable {
		/// <summary>
		/// Must be assigned through PaintLink before DoDraw or any other drawing method runs,
		/// because every drawing path dereferences it.
		/// </summary>
		PaintLink paintLink;
		/// <summary>
		/// DrawCell sets this to the cell being drawn and resets it to null in a finally block.
		/// Code in this assembly that runs during a cell's drawing can therefore see which cell is
		/// in progress; between cells it is null.
		/// </summary>
		internal CellInfo drawnCell;
		/// <summary>
		/// The painter owns this list and releases it in Dispose.
		/// </summary>
		ImageList nodeDragImages = new ImageList();
		public PaintLink PaintLink { get { return paintLink; } set { paintLink = value; } }
		public ImageList NodeDragImages { get { return nodeDragImages; } }
		protected TreeList TreeList { get { return paintLink.TreeList; } }
		/// <summary>
		/// Also draws the corner above the indicator, the indicator cells and dragged column
		/// images, so overriding it restyles all of them together.
		/// </summary>
		public virtual ObjectPainter Header { get { return paintLink.ElementPainters.Header; } }
		public virtual ObjectPainter FooterCell { get { return paintLink.ElementPainters.FooterCell; } }
		/// <summary>Nothing is kept to update: the element painters are read from the look and feel at each paint.</summary>
		public virtual void UpdateElementPainters() { }
		/// <summary>
		/// Order matters here. The empty-area fill covers the whole client rectangle and later
		/// steps paint over it, while the border comes last so nothing covers it. The cache is
		/// disposed after all steps, so pens and brushes it hands out are valid only inside this
		/// call.
		/// </summary>
		public virtual void DoDraw(TreeListViewInfo viewInfo, DXPaintEventArgs e) {
			using(GraphicsCache cache = new GraphicsCache(e)) {
				DrawEmptyArea(viewInfo, cache);
				DrawColumns(viewInfo, cache);
				DrawRows(viewInfo, cache);
				DrawFooter(viewInfo, cache);
				DrawBorder(viewInfo, cache);
			}
		}
		protected virtual void DrawBorder(TreeListViewInfo viewInfo, GraphicsCache cache) {
			// With an empty BorderSize, neither the frame nor the square beyond the scroll bars is
			// painted.
			if(viewInfo.BorderSize.IsEmpty) return;
			Rectangle r = viewInfo.ViewRects.Window;
			// DrawRectangle strokes one pixel past the right and bottom edges, so the size is
			// shrunk by one to keep the frame inside the window. A 100×50 window gets a 99×49
			// rectangle whose outline ends on x = 99 and y = 49.
			r.Width--; r.Height--;
			cache.Graphics.DrawRectangle(cache.GetPen(SystemColors.ControlDark), r);
			if(!viewInfo.ViewRects.BeyondScrollSquare.IsEmpty) cache.FillRectangle(SystemColors.Control, viewInfo.ViewRects.BeyondScrollSquare);
		}
		protected virtual void DrawEmptyArea(TreeListViewInfo viewInfo, GraphicsCache cache) {
			Rectangle r = viewInfo.ViewRects.Client;
			// The handler gets the whole client rectangle plus the empty-rows rectangle. If it
			// handles the event, no background fill is made and headers and rows are painted over
			// whatever it drew.
			CustomDrawEmptyAreaEventArgs e = new CustomDrawEmptyAreaEventArgs(cache, r, viewInfo.RC.EmptyStyle, viewInfo.ViewRects.EmptyRows);
			paintLink.RaiseCustomDrawEmptyArea(e);
			if(e.Handled) return;
			cache.FillRectangle(viewInfo.PaintAppearance.Empty.BackColor, r);
		}
		protected virtual void DrawColumns(TreeListViewInfo viewInfo, GraphicsCache cache) {
			// A zero-height column panel skips all header drawing, including the indicator corner.
			if(viewInfo.ViewRects.ColumnPanel.Height <= 0) return;
			// The clip is saved and restored in finally, so a throwing header painter or handler
			// cannot leave later steps clipped to the panel.
			Region clip = cache.Graphics.Clip;
			cache.Graphics.SetClip(viewInfo.ViewRects.ColumnPanel);
			try {
				// The indicator corner is a plain header the width of the indicator, drawn without
				// any custom-draw event.
				if(viewInfo.ViewRects.IndicatorWidth > 0) {
					HeaderObjectInfoArgs corner = new HeaderObjectInfoArgs(cache, new Rectangle(viewInfo.ViewRects.ColumnPanel.Left, viewInfo.ViewRects.ColumnPanel.Top, viewInfo.ViewRects.IndicatorWidth, viewInfo.ViewRects.ColumnPanel.Height), viewInfo.RC.HeaderStyle);
					Header.DrawObject(corner);
				}
				foreach(ColumnInfo ci in viewInfo.ColumnsInfo.Columns) {
					// The header painter draws through ci.Cache, so the cache is set for this draw
					// and cleared afterwards. The column info then holds no reference to the cache
					// that DoDraw disposes.
					ci.Cache = cache;
					CustomDrawColumnHeaderEventArgs e = new CustomDrawColumnHeaderEventArgs(cache, ci.Bounds, ci.Style, ci.Column, Header, ci);
					// A column info with no column draws without raising the event, and e.Handled
					// stays false for it.
					if(ci.Column != null) paintLink.RaiseCustomDrawColumnHeader(e);
					if(!e.Handled) Header.DrawObject(ci);
					ci.Cache = null;
				}
			}
			finally { cache.Graphics.Clip = clip; }
		}
		protected virtual void DrawRows(TreeListViewInfo viewInfo, GraphicsCache cache) {
			Region clip = cache.Graphics.Clip;
			// Rows are clipped to the rows rectangle so partly scrolled rows cannot spill onto the
			// header panel or the footer.
			cache.Graphics.SetClip(viewInfo.ViewRects.Rows);
			try {
				foreach(RowInfo ri in viewInfo.RowsInfo.Rows) DrawRow(viewInfo, ri, cache);
			}
			finally { cache.Graphics.Clip = clip; }
		}
		/// <summary>
		/// The steps run in paint order: indent, row background, node images, cells, grid lines and
		/// focus frame over the cells, and the indicator last. Moving the background fill after the
		/// cells would erase them.
		/// </summary>
		protected virtual void DrawRow(TreeListViewInfo viewInfo, RowInfo ri, GraphicsCache cache) {
			TreeList tl = TreeList;
			AppearanceObject rowApp = ri.Appearance;
			Rectangle dataArea = new Rectangle(ri.RowRect.Left, ri.RowRect.Top, Math.Max(0, ri.DataRect.Right - ri.RowRect.Left), ri.RowRect.Height);
			DrawIndent(viewInfo, ri, cache);
			// The background spans DataRect horizontally and the row Bounds vertically; each cell
			// then paints its own background over it.
			cache.FillRectangle(rowApp.BackColor, Rectangle.FromLTRB(ri.DataRect.Left, ri.Bounds.Top, ri.DataRect.Right, ri.Bounds.Bottom));
			DrawNodeImages(viewInfo, ri, cache);
			foreach(CellInfo cell in ri.Cells) DrawCell(viewInfo, cell, cache);
			// The horizontal line is the last pixel row of the row bounds and spans only the data
			// area. For a row whose Bounds.Bottom is 40, it fills y = 39.
			if(tl.OptionsView.ShowHorzLines)
				cache.FillRectangle(viewInfo.PaintAppearance.HorzLine.BackColor, new Rectangle(ri.DataRect.Left, ri.Bounds.Bottom - 1, ri.DataRect.Width, 1));
			// Each cell gets a one-pixel line at its column's right edge minus one, for the full
			// row height; a column ending at x = 120 gets a line at x = 119.
			if(tl.OptionsView.ShowVertLines)
				foreach(CellInfo cell in ri.Cells) cache.FillRectangle(viewInfo.PaintAppearance.VertLine.BackColor, new Rectangle(cell.ColumnInfo.Bounds.Right - 1, ri.Bounds.Top, 1, ri.Bounds.Height));
			// The frame is drawn only for the focused node, while the control has focus and
			// ShowFocusedFrame is on. With EnableAppearanceFocusedCell and a cell for the focused
			// column, it surrounds that cell; otherwise it surrounds the whole data area.
			if(ri.Node == tl.FocusedNode && tl.OptionsView.ShowFocusedFrame && tl.HasFocus) {
				CellInfo focused = ri[tl.FocusedColumn];
				Rectangle frame = focused != null && tl.OptionsSelection.EnableAppearanceFocusedCell ? focused.Bounds : ri.DataRect;
				ControlPaint.DrawFocusRectangle(cache.Graphics, frame);
			}
			DrawIndicator(viewInfo, ri, cache);
		}
		/// <summary>The indent: background, tree lines, then the expand button.</summary>
		protected virtual void DrawIndent(TreeListViewInfo viewInfo, RowInfo ri, GraphicsCache cache) {
			Rectangle indent = ri.IndentInfo.Bounds;
			CustomDrawNodeIndentEventArgs e = new CustomDrawNodeIndentEventArgs(cache, indent, ri.Style, ri.Node);
			paintLink.RaiseCustomDrawNodeIndent(e);
			// A handler that draws the indent skips only the background and tree lines. The expand
			// button below still gets its own event and default drawing.
			if(!e.Handled) {
				// ShowIndentAsRowStyle paints the indent in the row's back color; otherwise the
				// indent takes the empty-area color.
				Color back = TreeList.OptionsView.ShowIndentAsRowStyle ? ri.Appearance.BackColor : viewInfo.PaintAppearance.Empty.BackColor;
				cache.FillRectangle(back, indent);
				foreach(LineInfo line in ri.Lines) {
					// A line's brush takes precedence over its appearance, and a line with neither
					// is not drawn.
					if(line.Brush != null) cache.Graphics.FillRectangle(line.Brush, line.Rect);
					else if(line.Appearance != null) cache.FillRectangle(line.Appearance.BackColor, line.Rect);
				}
			}
			// Rows with an empty ButtonRect have no expand button, so drawing stops here.
			if(ri.ButtonRect.IsEmpty) return;
			CustomDrawNodeButtonEventArgs be = new CustomDrawNodeButtonEventArgs(cache, ri.ButtonRect, viewInfo.RC.GroupButtonStyle, ri.Node, paintLink.ElementPainters.OpenCloseButton);
			paintLink.RaiseCustomDrawNodeButton(be);
			if(be.Handled) return;
			// The button's open or closed look comes from ri.Node.Expanded, and it is always drawn
			// in ObjectState.Normal.
			OpenCloseButtonInfoArgs args = new OpenCloseButtonInfoArgs(cache, ri.ButtonRect, ri.Node.Expanded, viewInfo.RC.GroupButtonStyle, ObjectState.Normal);
			paintLink.ElementPainters.OpenCloseButton.DrawObject(args);
		}
		protected virtual void DrawNodeImages(TreeListViewInfo viewInfo, RowInfo ri, GraphicsCache cache) {
			// When the row has neither image, no event is raised.
			if(ri.StateImageRect.IsEmpty && ri.SelectImageRect.IsEmpty) return;
			// The handler receives the union of both image rectangles as its bounds, plus each
			// rectangle and location separately.
			CustomDrawNodeImagesEventArgs e = new CustomDrawNodeImagesEventArgs(cache, Rectangle.Union(ri.StateImageRect, ri.SelectImageRect), ri.Style, ri.Node,
				ri.SelectImageIndex, ri.StateImageIndex, ri.SelectImageRect, ri.StateImageRect, ri.SelectImageRect.Location, ri.StateImageRect.Location);
			paintLink.RaiseCustomDrawNodeImages(e);
			if(e.Handled) return;
			// The state image is drawn before the select image. The as cast treats any image
			// source that is not an ImageList as absent.
			DrawImage(cache, TreeList.StateImageList as ImageList, ri.StateImageIndex, ri.StateImageRect);
			DrawImage(cache, TreeList.SelectImageList as ImageList, ri.SelectImageIndex, ri.SelectImageRect);
		}
		static void DrawImage(GraphicsCache cache, ImageList images, int index, Rectangle r) {
			// A missing list, a negative or out-of-range index, or an empty rectangle draws
			// nothing; index -1, for example, shows no image.
			if(images == null || index < 0 || index >= images.Images.Count || r.IsEmpty) return;
			// The image is scaled to fill r.
			cache.Graphics.DrawImage(images.Images[index], r);
		}
		protected virtual void DrawCell(TreeListViewInfo viewInfo, CellInfo cell, GraphicsCache cache) {
			BaseEditViewInfo vi = cell.EditorViewInfo;
			// Cells with no editor view info, or with zero or negative width, are skipped before
			// any event is raised.
			if(vi == null || cell.Bounds.Width <= 0) return;
			drawnCell = cell;
			try {
				// A new editor painter is created for each draw and passed to the handler, so the
				// handler can draw the editor itself.
				DevExpress.XtraEditors.Drawing.BaseEditPainter painter = cell.Item.CreatePainter();
				CustomDrawNodeCellEventArgs e = new CustomDrawNodeCellEventArgs(cache, cell.Bounds, cell.Style, painter, cell.ColumnInfo.Column, cell.RowInfo.Node, vi, cell.Focused);
				e.ObjectArgs.Appearance = cell.PaintAppearance;
				paintLink.RaiseCustomDrawNodeCell(e);
				// Returning here still runs the finally block, which clears drawnCell.
				if(e.Handled) return;
				cache.FillRectangle(cell.PaintAppearance.BackColor, cell.Bounds);
				// If the handler changed CellText away from the editor's display text, the new
				// text is drawn as plain text instead of through the editor painter.
				if(e.CellText != vi.DisplayText) DrawText(cache, e.CellText, cell);
				else painter.Draw(new ControlGraphicsInfoArgs(vi, cache, vi.Bounds));
			}
			finally { drawnCell = null; }
		}
		static void DrawText(GraphicsCache cache, string text, CellInfo cell) {
			// The StringFormat comes from the cell appearance and is disposed after use; only the
			// vertical alignment is overridden to center.
			using(StringFormat sf = cell.PaintAppearance.GetStringFormat()) {
				sf.LineAlignment = StringAlignment.Center;
				// The text goes into CellValueRect, not into the full cell bounds.
				cache.Graphics.DrawString(text, cell.PaintAppearance.Font, cache.GetSolidBrush(cell.PaintAppearance.ForeColor), cell.CellValueRect, sf);
			}
		}
		/// <summary>The indicator column: a triangle at the focused node.</summary>
		protected virtual void DrawIndicator(TreeListViewInfo viewInfo, RowInfo ri, GraphicsCache cache) {
			// A zero-width indicator column draws nothing and raises no event.
			if(ri.IndicatorRect.Width <= 0) return;
			CustomDrawNodeIndicatorEventArgs e = new CustomDrawNodeIndicatorEventArgs(cache, ri.IndicatorRect, viewInfo.RC.HeaderStyle, ri.Node, Header);
			paintLink.RaiseCustomDrawNodeIndicator(e);
			if(e.Handled) return;
			HeaderObjectInfoArgs args = new HeaderObjectInfoArgs(cache, ri.IndicatorRect, viewInfo.RC.HeaderStyle);
			Header.DrawObject(args);
			// Rows other than the focused node get only the header background.
			if(ri.Node != TreeList.FocusedNode) return;
			Rectangle r = ri.IndicatorRect;
			// For an indicator at (0, 20) sized 20×18, cx = 10 and cy = 29. That gives a
			// right-pointing triangle at (8, 25), (12, 29) and (8, 33), 4 pixels wide and 8 tall.
			int cy = r.Top + r.Height / 2, cx = r.Left + r.Width / 2;
			cache.Graphics.FillPolygon(cache.GetSolidBrush(SystemColors.ControlText), new Point[] { new Point(cx - 2, cy - 4), new Point(cx + 2, cy), new Point(cx - 2, cy + 4) });
		}
		protected virtual void DrawFooter(TreeListViewInfo viewInfo, GraphicsCache cache) {
			Rectangle r = viewInfo.ViewRects.Footer;
			// With no footer height there is neither a panel nor footer cells.
			if(r.Height <= 0) return;
			CustomDrawEventArgs e = new CustomDrawEventArgs(cache, r, viewInfo.RC.FooterPanelStyle, paintLink.ElementPainters.FooterPanel);
			paintLink.RaiseCustomDrawFooter(e);
			// Handling the footer event skips only the panel background; each footer cell still
			// gets its own event.
			if(!e.Handled) {
				StyleObjectInfoArgs panel = new StyleObjectInfoArgs(cache, r, viewInfo.RC.FooterPanelStyle);
				paintLink.ElementPainters.FooterPanel.DrawObject(panel);
			}
			foreach(FooterItem item in viewInfo.SummaryFooterInfo.FooterItems) {
				CustomDrawFooterCellEventArgs ce = new CustomDrawFooterCellEventArgs(cache, item.ItemBounds, viewInfo.RC.FooterPanelStyle, item.Column, item.ItemType, item.ItemText, FooterCell);
				paintLink.RaiseCustomDrawFooterCell(ce);
				if(ce.Handled) continue;
				FooterCellInfoArgs args = new FooterCellInfoArgs(cache);
				args.Bounds = item.ItemBounds;
				args.Style = viewInfo.RC.FooterPanelStyle;
				// The displayed text is read back from the event args rather than from
				// item.ItemText.
				args.DisplayText = ce.Text;
				FooterCell.DrawObject(args);
			}
		}
		/// <summary>
		/// Paints a header into a drag image. Bounds are moved to the origin so the header lands at
		/// the top-left of e.Graphics, and the column info keeps the moved bounds.
		/// </summary>
		internal void DrawDragColumn(DrawDragColumnEventArgs e) {
			using(GraphicsCache cache = new GraphicsCache(e.Graphics)) {
				ColumnInfo ci = e.ColumnInfo;
				ci.Cache = cache;
				ci.Bounds = new Rectangle(Point.Empty, ci.Bounds.Size);
				Header.DrawObject(ci);
			}
		}
		/// <summary>
		/// Only the row's cells are drawn, with no indent, images or lines. Cell bounds are in
		/// control coordinates, so the transform shifts by the row origin: a cell at (30, 40) in a
		/// row starting at (16, 40) draws at (14, 0).
		/// </summary>
		internal void DrawDragNode(DrawDragNodeEventArgs e) {
			using(GraphicsCache cache = new GraphicsCache(e.Graphics)) {
				e.Graphics.TranslateTransform(-e.RowInfo.RowRect.Left, -e.RowInfo.RowRect.Top);
				foreach(CellInfo cell in e.RowInfo.Cells) DrawCell(TreeList.ViewInfo, cell, cache);
			}
		}
		/// <summary>
		/// Releases the drag image list the painter owns.
		/// </summary>
		public virtual void Dispose() { nodeDragImages.Dispose(); }
	}
}
