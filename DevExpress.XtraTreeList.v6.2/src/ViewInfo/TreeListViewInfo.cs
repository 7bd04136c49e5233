/*
 * Lays out a tree list control on screen and answers which part of it lies under a point.
 * CalcViewInfo runs a fixed chain: paint resources, then the area rectangles, column headers, rows
 * with their cells, and the summary footer. Each step reads what the one before it stored in the
 * shared ViewRects, ColumnsInfo, RowsInfo and ResourceInfo. Paint appearances and the row, header
 * and footer heights are cached in the ResourceInfo and rebuilt only after SetAppearanceDirty
 * marks them. The focus methods redo only row states and cell editor layouts. GetHitTest walks the
 * stored rectangles, first recomputing the layout when IsValid is false.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList.ViewInfo {
	/// <summary>The visible columns in their shown order; an index out of range gives null.</summary>
	public class VisibleColumnsList : ArrayList {
		public new TreeListColumn this[int index] {
			get { return index < 0 || index >= Count ? null : (TreeListColumn)base[index]; }
			// The setter has none of the getter's range check, so ArrayList raises
			// ArgumentOutOfRangeException for a bad index.
			set { base[index] = value; }
		}
	}

	/// <summary>The row indicator: which image it shows (-1: none).</summary>
	public class IndicatorObjectInfoArgs : StyleObjectInfoArgs {
		public int ImageIndex = -1;
	}

	/// <summary>A Graphics for measuring while no paint is running.</summary>
	public class GraphicsInfo {
		/// <summary>
		/// lockCount counts AddGraphics calls that ReleaseGraphics has not yet matched; bitmap is a
		/// 1x1 image kept only so a Graphics can be made without a paint.
		/// </summary>
		Graphics graphics; int lockCount; Bitmap bitmap;
		/// <summary>
		/// Reading this when no Graphics exists makes one from the bitmap, and that call also
		/// raises lockCount.
		/// </summary>
		public Graphics Graphics { get { if(graphics == null) AddGraphics(null); return graphics; } }
		public void AddGraphics(Graphics g) {
			// lockCount rises on every call. While an earlier call is unreleased and a Graphics is
			// held, the held one stays and g is ignored. Example: AddGraphics(g) then
			// AddGraphics(h) keeps g and leaves the count at 2.
			if(lockCount++ > 0 && graphics != null) return;
			if(g != null) { graphics = g; return; }
			if(bitmap == null) bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
		}
		/// <summary>
		/// Only the count drops; the held Graphics is kept and is returned by the getter
		/// afterwards.
		/// </summary>
		public void ReleaseGraphics() { if(lockCount > 0) lockCount--; }
	}

	/// <summary>
	/// The layout of the control for the current state: areas (ViewRects), column headers,
	/// rows with their indents, buttons, images and cells, footers; and hit testing on it.
	/// </summary>
	public class TreeListViewInfo : IDisposable {
		TreeList treeList;
		ViewRects viewRects = new ViewRects();
		RowsInfo rowsInfo = new RowsInfo();
		ColumnsInfo columnsInfo = new ColumnsInfo();
		SummaryFooterInfo summaryFooterInfo = new SummaryFooterInfo();
		ResourceInfo rc = new ResourceInfo();
		TreeListAppearanceCollection paintAppearance;
		GraphicsInfo gInfo = new GraphicsInfo();
		/// <summary>
		/// A Graphics assigned from outside; while it is set it takes the place of gInfo's.
		/// </summary>
		Graphics graphics;
		/// <summary>
		/// Cleared by SetAppearanceDirty and set at the end of CalcViewInfo; GetHitTest recomputes
		/// the layout while it is false.
		/// </summary>
		bool isValid;
		/// <summary>
		/// Rows that fit wholly in the rows area, as counted by CalcRowsInfo.
		/// </summary>
		int visibleRowCount;
		Brush treeLineBrush;
		public TreeListViewInfo(TreeList treeList) {
			this.treeList = treeList;
			paintAppearance = new TreeListAppearanceCollection(null);
		}
		public TreeList TreeList { get { return treeList; } }
		public ViewRects ViewRects { get { return viewRects; } }
		public RowsInfo RowsInfo { get { return rowsInfo; } }
		public ColumnsInfo ColumnsInfo { get { return columnsInfo; } }
		public SummaryFooterInfo SummaryFooterInfo { get { return summaryFooterInfo; } }
		public ResourceInfo RC { get { return rc; } }
		public TreeListAppearanceCollection PaintAppearance { get { return paintAppearance; } }
		public GraphicsInfo GInfo { get { return gInfo; } }
		public Graphics Graphics { get { return graphics != null ? graphics : gInfo.Graphics; } set { graphics = value; } }
		public bool IsValid { get { return isValid; } set { isValid = value; } }
		public int VisibleRowCount { get { return visibleRowCount; } }
		/// <summary>
		/// CreateResources runs first so a pending appearance change has updated the height before
		/// it is read.
		/// </summary>
		public int RowHeight { get { CreateResources(); return rc.rowHeight; } }
		/// <summary>
		/// One pixel on each side unless the control has no border; CalcRects and CalcScrollRect
		/// shrink the window by it.
		/// </summary>
		public Size BorderSize { get { return treeList.BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? Size.Empty : new Size(1, 1); } }
		public int LevelWidth { get { return treeList.TreeLevelWidth; } }
		/// <summary>
		/// With ShowRoot every row gets one extra indent level, so root nodes have room for a
		/// button and tree lines.
		/// </summary>
		int RootOffset { get { return treeList.OptionsView.ShowRoot ? 1 : 0; } }
		Size ImageSize(object images) { ImageList il = images as ImageList; return il == null ? Size.Empty : il.ImageSize; }
		/// <summary>The room the tree takes in the first column: the deepest indent plus the node images.</summary>
		public int FirstColumnIndent {
			// Example: MaxIndents 3, LevelWidth 18, a state image list of 16 px width and no
			// select image list give 54 + 16 = 70.
			get { return viewRects.MaxIndents * LevelWidth + ImageSize(treeList.StateImageList).Width + ImageSize(treeList.SelectImageList).Width; }
		}
		/// <summary>
		/// MaxLevel starts at 0, so with no nodes, or only root nodes, the result is RootOffset. A
		/// deepest Level of 2 with ShowRoot gives 3.
		/// </summary>
		public virtual void CalcMaxIndents() {
			TreeListOperationMaxLevel op = new TreeListOperationMaxLevel();
			treeList.NodesIterator.DoOperation(op);
			viewRects.MaxIndents = op.MaxLevel + RootOffset;
		}
		class TreeListOperationMaxLevel : TreeListOperation {
			public int MaxLevel;
			public override void Execute(TreeListNode node) { if(node.Level > MaxLevel) MaxLevel = node.Level; }
		}
		public virtual void CalcIndicatorWidth() {
			// Zero when the indicator is hidden; otherwise the control's width if positive, else
			// 12.
			viewRects.IndicatorWidth = !treeList.OptionsView.ShowIndicator ? 0 : treeList.IndicatorWidth > 0 ? treeList.IndicatorWidth : 12;
		}
		/// <summary>Turns the appearances into the paint appearances and the old styles the rows are drawn with.</summary>
		public virtual void CreateResources() {
			// The flag is cleared before the rebuild, so the work runs once per SetAppearanceDirty
			// and not on every height query.
			if(!rc.NeedsRestore) return;
			rc.NeedsRestore = false;
			paintAppearance.Combine(treeList.Appearance);
			// The old styles draw too: each style's used values go over the appearance of its name.
			foreach(ViewStyle style in treeList.Styles) {
				AppearanceObject app = paintAppearance.GetAppearance(style.StyleName);
				// Styles with no appearance of the same name are skipped.
				if(app != null) AppearanceConverter.ConvertAppearance(style, app);
			}
			rc.EmptyStyle = new ViewStyleExAppearance(paintAppearance.Empty);
			rc.RowStyle = new ViewStyleExAppearance(paintAppearance.Row);
			// With the odd or even appearance switched off, those rows take the plain row style.
			rc.OddRowStyle = new ViewStyleExAppearance(treeList.OptionsView.EnableAppearanceOddRow ? paintAppearance.OddRow : paintAppearance.Row);
			rc.EvenRowStyle = new ViewStyleExAppearance(treeList.OptionsView.EnableAppearanceEvenRow ? paintAppearance.EvenRow : paintAppearance.Row);
			rc.FocusedRowStyle = new ViewStyleExAppearance(paintAppearance.FocusedRow);
			rc.FocusedCellStyle = new ViewStyleExAppearance(paintAppearance.FocusedCell);
			rc.SelectedRowStyle = new ViewStyleExAppearance(paintAppearance.SelectedRow);
			rc.HideSelectionStyle = new ViewStyleExAppearance(paintAppearance.HideSelectionRow);
			rc.HeaderStyle = new ViewStyleExAppearance(paintAppearance.HeaderPanel);
			rc.FooterPanelStyle = new ViewStyleExAppearance(paintAppearance.FooterPanel);
			rc.GroupFooterStyle = new ViewStyleExAppearance(paintAppearance.GroupFooter);
			rc.PreviewStyle = new ViewStyleExAppearance(paintAppearance.Preview);
			rc.PressedColumnStyle = new ViewStyleExAppearance(paintAppearance.HeaderPanel);
			rc.GroupButtonStyle = new ViewStyleExAppearance(paintAppearance.GroupButton);
			rc.HorzLineStyle = new ViewStyleExAppearance(paintAppearance.HorzLine);
			rc.VertLineStyle = new ViewStyleExAppearance(paintAppearance.VertLine);
			// The measuring Graphics is the assigned one or GraphicsInfo's; the font height is
			// rounded up to whole pixels.
			Graphics g = Graphics;
			int fontHeight = (int)Math.Ceiling(paintAppearance.Row.Font.GetHeight(g));
			rc.StateImageSize = ImageSize(treeList.StateImageList);
			rc.SelectImageSize = ImageSize(treeList.SelectImageList);
			int imageHeight = Math.Max(rc.StateImageSize.Height, rc.SelectImageSize.Height);
			// The least row height is the largest of font + 4, tallest image + 2, and 16. Example:
			// font 14 and 16 px images give max(18, 18, 16) = 18.
			rc.minRowHeight = Math.Max(fontHeight + 4, Math.Max(imageHeight + 2, 16));
			// An explicit RowHeight wins even when smaller than the measured minimum, but never
			// goes below 8.
			rc.rowHeight = treeList.RowHeight > 0 ? Math.Max(treeList.RowHeight, 8) : rc.minRowHeight;
			// Header height is the header font height plus 8 unless ColumnPanelRowHeight gives a
			// positive value.
			int headerHeight = (int)Math.Ceiling(paintAppearance.HeaderPanel.Font.GetHeight(g)) + 8;
			rc.columnPanelHeight = treeList.ColumnPanelRowHeight > 0 ? treeList.ColumnPanelRowHeight : headerHeight;
			rc.footerPanelHeight = fontHeight + 10;
			rc.groupFooterHeight = fontHeight + 8;
			rc.PlusMinusButtonSize = 9;
			rc.hlw = rc.vlw = 1;
			// Rebuilt here because the TreeLine appearance may just have changed.
			LineBrushChanged(treeList.TreeLineStyle, paintAppearance.TreeLine);
		}
		public virtual void LineBrushChanged(LineStyle lineStyle, AppearanceObject appearance) {
			// The old brush is disposed before it is replaced, so row infos made earlier still
			// hold the disposed brush until rows are recalculated.
			if(treeLineBrush != null) treeLineBrush.Dispose();
			// The tree line colour is GrayText unless the TreeLine appearance sets its own fore
			// colour.
			Color fore = appearance.Options.UseForeColor ? appearance.ForeColor : SystemColors.GrayText;
			if(lineStyle == LineStyle.None) treeLineBrush = new SolidBrush(Color.Transparent);
			else if(lineStyle == LineStyle.Solid) treeLineBrush = new SolidBrush(fore);
			else treeLineBrush = new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)lineStyle, fore, Color.Transparent);
		}
		/// <summary>
		/// Made on first use when CreateResources has not yet built it.
		/// </summary>
		public Brush TreeLineBrush { get { if(treeLineBrush == null) LineBrushChanged(treeList.TreeLineStyle, paintAppearance.TreeLine); return treeLineBrush; } }
		public int GetColumnPanelHeight() { CreateResources(); return treeList.OptionsView.ShowColumns ? rc.columnPanelHeight : 0; }
		public int ColumnPanelHeight { get { return GetColumnPanelHeight(); } }
		/// <summary>
		/// Zero when the summary footer is hidden, so CalcRects gives the footer no height.
		/// </summary>
		public int FooterPanelHeight { get { CreateResources(); return treeList.OptionsView.ShowSummaryFooter ? rc.footerPanelHeight : 0; } }
		/// <summary>The appearances changed: the paint appearances are made again before the next paint.</summary>
		public void SetAppearanceDirty() { rc.NeedsRestore = true; isValid = false; }

		/// <summary>Lays out all parts for the control's current size, scroll position and nodes.</summary>
		public virtual void CalcViewInfo() {
			// The order matters: the rects need the cached heights, headers need the column panel
			// and indicator width, rows build their cells from the headers and use
			// ColumnTotalWidth, and the footer places items under the headers.
			CreateResources();
			CalcIndicatorWidth();
			CalcRects();
			CalcColumnsInfo();
			CalcRowsInfo();
			CalcSummaryFooterInfo();
			isValid = true;
		}
		protected virtual void CalcRects() {
			viewRects.Clear();
			// The indicator width is computed again after Clear so the new rects hold it.
			CalcIndicatorWidth();
			viewRects.LevelWidth = LevelWidth;
			Rectangle window = treeList.ClientRectangle;
			viewRects.Window = window;
			Rectangle client = Rectangle.Inflate(window, -BorderSize.Width, -BorderSize.Height);
			// Scroll bars take room inside the border. Example: a 200x100 window with a 1 px
			// border and a 17 px vertical bar gives a client of (1, 1, 181, 98).
			if(treeList.ScrollInfo.VScrollVisible) client.Width -= treeList.ScrollInfo.ScrollSize;
			if(treeList.ScrollInfo.HScrollVisible) client.Height -= treeList.ScrollInfo.ScrollSize;
			// A control smaller than its border and scroll bars gets an empty client, never a
			// negative one.
			if(client.Width < 0) client.Width = 0;
			if(client.Height < 0) client.Height = 0;
			viewRects.Client = client;
			int top = client.Top;
			int columnHeight = GetColumnPanelHeight();
			viewRects.ColumnPanel = new Rectangle(client.Left, top, client.Width, columnHeight);
			top += columnHeight;
			// rc is current here because GetColumnPanelHeight just ran CreateResources.
			int footer = treeList.OptionsView.ShowSummaryFooter ? rc.footerPanelHeight : 0;
			viewRects.Footer = new Rectangle(client.Left, client.Bottom - footer, client.Width, footer);
			// Rows fill the space between the column panel and the footer; the height is clamped
			// at 0 when they overlap.
			viewRects.Rows = new Rectangle(client.Left, top, client.Width, Math.Max(0, client.Bottom - footer - top));
			CalcColumnTotalWidth();
		}
		public virtual void CalcColumnTotalWidth() {
			int total = 0;
			// Only visible columns count; CreateRowInfo uses the sum to end each row's data area.
			foreach(TreeListColumn column in treeList.VisibleColumns) total += column.VisibleWidth;
			viewRects.ColumnTotalWidth = total;
		}
		public virtual Rectangle CalcScrollRect(Rectangle window) { return Rectangle.Inflate(window, -BorderSize.Width, -BorderSize.Height); }
		public virtual void CalcBeyondScrollSquare() {
			ScrollInfoRect();
		}
		void ScrollInfoRect() {
			DevExpress.XtraTreeList.Scrolling.ScrollInfo si = treeList.ScrollInfo;
			if(si.VScrollVisible && si.HScrollVisible) {
				Rectangle r = CalcScrollRect(viewRects.Window);
				// The corner where both scroll bars meet gets a square of ScrollSize on each side
				// at the bottom right inside the border; with one bar or none it is empty.
				viewRects.BeyondScrollSquare = new Rectangle(r.Right - si.ScrollSize, r.Bottom - si.ScrollSize, si.ScrollSize, si.ScrollSize);
			}
			else viewRects.BeyondScrollSquare = Rectangle.Empty;
		}
		/// <summary>One header per visible column, left to right from the indicator, shifted by LeftCoord.</summary>
		public virtual void CalcColumnsInfo() {
			columnsInfo.Columns.Clear();
			// Headers start after the indicator and move left by LeftCoord, the horizontal scroll,
			// so scrolled-off headers get bounds left of the panel and are still listed.
			int x = viewRects.Client.Left + viewRects.IndicatorWidth - treeList.LeftCoord;
			Rectangle panel = viewRects.ColumnPanel;
			foreach(TreeListColumn column in treeList.VisibleColumns) {
				ColumnInfo ci = new ColumnInfo(column);
				ci.Caption = column.GetCaption();
				ci.Bounds = new Rectangle(x, panel.Top, column.VisibleWidth, panel.Height);
				ci.Style = rc.HeaderStyle;
				ci.Pressed = column == treeList.PressedColumn;
				CheckSortShape(ci);
				columnsInfo.Columns.Add(ci);
				x += column.VisibleWidth;
			}
			// When the columns end before the panel does, a BehindColumn header with no column
			// fills the rest.
			if(x < panel.Right) {
				ColumnInfo behind = new ColumnInfo(null);
				behind.Type = ColumnInfo.ColumnInfoType.BehindColumn;
				behind.Bounds = new Rectangle(x, panel.Top, panel.Right - x, panel.Height);
				behind.Style = rc.HeaderStyle;
				columnsInfo.Columns.Add(behind);
			}
			// The area right of the last column inside the rows; its width is 0 when the columns
			// reach past the right edge.
			viewRects.EmptyBehindColumn = new Rectangle(x, viewRects.Rows.Top, Math.Max(0, viewRects.Rows.Right - x), viewRects.Rows.Height);
		}
		/// <summary>Adds the sort glyph of a sorted column as an inner element of its header.</summary>
		public virtual void CheckSortShape(ColumnInfo ci) {
			// Cleared first so recalculating a header does not add a second glyph.
			ci.InnerElements.Clear();
			if(ci.Column == null || ci.Column.SortOrder == SortOrder.None) return;
			SortedShapeObjectInfoArgs shape = new SortedShapeObjectInfoArgs();
			shape.Ascending = ci.Column.SortOrder == SortOrder.Ascending;
			// An 8x7 glyph, its left edge 12 px in from the header's right edge, centred
			// vertically. Example: a 21 px header puts it 7 px below the top.
			shape.Bounds = new Rectangle(ci.Bounds.Right - 12, ci.Bounds.Top + (ci.Bounds.Height - 7) / 2, 8, 7);
			ci.InnerElements.Add(new DrawElementInfo(treeList.LookAndFeel.Painter.SortedShape, shape));
		}
		public virtual ColumnInfo CloneDragInfo(ColumnInfo ci) {
			ColumnInfo clone = new ColumnInfo(ci.Column);
			// Only caption, bounds and style are copied; the pressed state, type and sort glyph
			// are not.
			clone.Caption = ci.Caption; clone.Bounds = ci.Bounds; clone.Style = ci.Style;
			return clone;
		}
		public void BriefCalcRowsInfo() { CalcRowsInfo(); }
		/// <summary>Rows from the top visible node down to the bottom of the rows area.</summary>
		public virtual void CalcRowsInfo() {
			rowsInfo.Clear();
			visibleRowCount = 0;
			Rectangle rows = viewRects.Rows;
			int y = rows.Top;
			int index = treeList.TopVisibleNodeIndex;
			// The loop stops once y reaches the bottom of the rows area, so the last row may be
			// cut off.
			for(TreeListNode node = treeList.TopVisibleNode; node != null && y < rows.Bottom; node = TreeListNodesIterator.GetNextVisible(node)) {
				RowInfo ri = CreateRowInfo(node, index, y);
				rowsInfo.Rows.Add(ri);
				// A row counts as visible only if it fits wholly. Example: area height 100 and 18
				// px rows make six rows; the sixth spans 90 to 108, so the count is 5.
				if(ri.Bounds.Bottom <= rows.Bottom) visibleRowCount++;
				y += ri.Bounds.Height;
				index++;
			}
			// A single row taller than the area still counts as one visible row.
			if(visibleRowCount == 0 && rowsInfo.Rows.Count > 0) visibleRowCount = 1;
			// With no nodes the count is estimated from the row height, at least 1.
			if(rowsInfo.Rows.Count == 0) visibleRowCount = Math.Max(1, rows.Height / Math.Max(1, rc.rowHeight));
			// Can exceed the area height when the last row is cut off, as 108 in the example
			// above.
			viewRects.RowsTotalHeight = y - rows.Top;
			viewRects.EmptyRows = new Rectangle(rows.Left, y, rows.Width, Math.Max(0, rows.Bottom - y));
		}
		protected virtual RowInfo CreateRowInfo(TreeListNode node, int visibleIndex, int y) {
			RowInfo ri = new RowInfo();
			ri.Node = node;
			ri.VisibleIndex = visibleIndex;
			ri.Level = node.Level;
			ri.Expanded = node.Expanded;
			// Even follows the node's visible index from TopVisibleNodeIndex, not its place on
			// screen, so each node keeps its odd or even look while scrolling.
			ri.Even = visibleIndex % 2 == 0;
			ri.Selected = node.Selected;
			ri.NodeHeight = treeList.InternalCalcNodeHeight(node, rc.rowHeight);
			Rectangle rows = viewRects.Rows;
			ri.Bounds = new Rectangle(rows.Left, y, rows.Width, ri.NodeHeight);
			// Bounds span the indicator too; RowRect is the same row without it.
			ri.RowRect = new Rectangle(rows.Left + viewRects.IndicatorWidth, y, rows.Width - viewRects.IndicatorWidth, ri.NodeHeight);
			ri.IndicatorRect = new Rectangle(rows.Left, y, viewRects.IndicatorWidth, ri.NodeHeight);
			// The indent scrolls horizontally with the columns.
			int x = rows.Left + viewRects.IndicatorWidth - treeList.LeftCoord;
			int indentLevels = ri.Level + RootOffset;
			ri.Indent = indentLevels * LevelWidth;
			// A root node has no indent level when ShowRoot is off, so it gets no button.
			if(node.HasChildren && treeList.OptionsView.ShowButtons && indentLevels > 0) {
				int bs = rc.PlusMinusButtonSize;
				// The button is centred in the node's last indent level. Example: x 0, LevelWidth
				// 18, two levels and a 9 px button give cx 27 and a left edge of 23; an 18 px row
				// puts its top 4 px down.
				int cx = x + (indentLevels - 1) * LevelWidth + LevelWidth / 2;
				ri.ButtonRect = new Rectangle(cx - bs / 2, y + (ri.NodeHeight - bs) / 2, bs, bs);
			}
			int imageX = x + ri.Indent;
			ri.StateImageIndex = treeList.InternalGetStateImage(node);
			// Image space is kept only when an image list exists; the image index is read either
			// way.
			if(!rc.StateImageSize.IsEmpty) {
				ri.StateImageRect = new Rectangle(imageX, y + (ri.NodeHeight - rc.StateImageSize.Height) / 2, rc.StateImageSize.Width, rc.StateImageSize.Height);
				imageX += rc.StateImageSize.Width;
			}
			ri.SelectImageIndex = treeList.InternalGetSelectImage(node, node == treeList.FocusedNode);
			if(!rc.SelectImageSize.IsEmpty) {
				ri.SelectImageRect = new Rectangle(imageX, y + (ri.NodeHeight - rc.SelectImageSize.Height) / 2, rc.SelectImageSize.Width, rc.SelectImageSize.Height);
				imageX += rc.SelectImageSize.Width;
			}
			// The data area runs from after the images to the end of the columns, clamped at 0
			// width.
			ri.DataRect = new Rectangle(imageX, y, Math.Max(0, x + viewRects.ColumnTotalWidth - imageX), ri.NodeHeight);
			ri.IndentInfo.Bounds = new Rectangle(x, y, ri.Indent, ri.NodeHeight);
			ri.IndentInfo.TreeLineBrush = TreeLineBrush;
			ri.IndentInfo.LevelWidth = LevelWidth;
			CalcTreeLines(ri, x);
			// The row state must be set before the cells, because each cell's appearance reads the
			// row's appearance.
			UpdateRowCondition(ri);
			foreach(ColumnInfo ci in columnsInfo.Columns) {
				// The BehindColumn header has no column and makes no cell.
				if(ci.Column == null) continue;
				CellInfo cell = new CellInfo(ci, ri);
				cell.CreateViewInfo();
				Rectangle bounds = new Rectangle(ci.Bounds.Left, y, ci.Bounds.Width, ri.NodeHeight);
				// The first visible column's value starts after the indent and images so text does
				// not overlap the tree.
				if(ci.Column.VisibleIndex == 0) { bounds.Width -= imageX - bounds.Left; bounds.X = imageX; }
				Rectangle valueRect = Rectangle.Inflate(bounds, -CellInfo.CellTextIndent, -CellInfo.CellTextIndent);
				if(valueRect.Width < 0) valueRect.Width = 0;
				// Focus is set before UpdateCellCore because it picks the detail level and the
				// focused-cell appearance.
				cell.Focused = node == treeList.FocusedNode && ci.Column == treeList.FocusedColumn;
				UpdateCellCore(cell, ci.Column, node, valueRect);
				ri.Cells.Add(cell);
			}
			return ri;
		}
		/// <summary>Dotted lines: through each ancestor level that has a later sibling, and from the parent's line to this node.</summary>
		protected virtual void CalcTreeLines(RowInfo ri, int x) {
			// No lines when tree lines are hidden or the line style is None.
			if(!treeList.OptionsView.ShowTreeLines || treeList.TreeLineStyle == LineStyle.None) return;
			int h = ri.NodeHeight, y = ri.Bounds.Top, mid = y + h / 2;
			int levels = ri.Level + RootOffset;
			TreeListNode node = ri.Node;
			// Walks outward from the node's own level; node moves to the parent at each step, so
			// at outer levels it stands for the ancestor at that depth.
			for(int level = levels - 1; level >= 0; level--) {
				int cx = x + level * LevelWidth + LevelWidth / 2;
				if(level == levels - 1) {
					// Only the very first root node starts its line at the row middle, so no line
					// runs above it.
					bool first = node.ParentNode == null && node.owner.IndexOf(node) == 0;
					bool last = node.NextNode == null;
					// A node with no next sibling ends its vertical line at the middle, forming an
					// L with the stub to the right.
					int top = first ? mid : y;
					int bottom = last ? mid : y + h;
					ri.AddLineInfo(cx, top, 1, bottom - top, TreeLineBrush);
					ri.AddLineInfo(cx, mid, LevelWidth / 2, 1, TreeLineBrush);
				}
				else if(node.NextNode != null) ri.AddLineInfo(cx, y, 1, h, TreeLineBrush);
				node = node.ParentNode;
				// Stops after the root; with ShowRoot the root's own level is the last one
				// handled.
				if(node == null) break;
			}
		}
		/// <summary>The row's appearance: focused, selected, odd/even or plain row.</summary>
		public virtual void UpdateRowCondition(RowInfo ri) {
			TreeListNode node = ri.Node;
			bool focused = node == treeList.FocusedNode;
			ri.Selected = node.Selected;
			AppearanceObject row = ri.Appearance;
			// Reset so a state from the last update does not linger.
			row.Reset();
			AppearanceObject state = null;
			// Focus wins over selection; selected rows are styled only with MultiSelect. When the
			// control lacks focus, the hide-selection appearance is used instead.
			if(focused && treeList.OptionsSelection.EnableAppearanceFocusedRow) state = treeList.HasFocus ? paintAppearance.FocusedRow : paintAppearance.HideSelectionRow;
			else if(ri.Selected && treeList.OptionsSelection.MultiSelect) state = treeList.HasFocus ? paintAppearance.SelectedRow : paintAppearance.HideSelectionRow;
			AppearanceObject oddEven = null;
			if(ri.Even && treeList.OptionsView.EnableAppearanceEvenRow) oddEven = paintAppearance.EvenRow;
			if(!ri.Even && treeList.OptionsView.EnableAppearanceOddRow) oddEven = paintAppearance.OddRow;
			// Appearances are passed in this order: state, odd/even, plain row, with WindowText on
			// Window as the default.
			AppearanceHelper.Combine(row, new AppearanceObject[] { state, oddEven, paintAppearance.Row }, new AppearanceDefault(SystemColors.WindowText, SystemColors.Window));
			ri.Style = new ViewStyleExAppearance(row);
		}
		public void UpdateCell(CellInfo cell, TreeListColumn column, TreeListNode node) {
			// Reuses the editor's current bounds as the value area, or an empty one when the cell
			// has no editor view info yet.
			UpdateCellCore(cell, column, node, cell.EditorViewInfo == null ? Rectangle.Empty : cell.EditorViewInfo.Bounds);
		}
		void UpdateCellCore(CellInfo cell, TreeListColumn column, TreeListNode node, Rectangle valueRect) {
			if(cell.EditorViewInfo == null) cell.CreateViewInfo();
			BaseEditViewInfo vi = cell.EditorViewInfo;
			// Format, value, error text and appearance are all set before CalcViewInfo lays the
			// editor out with them.
			vi.Format.Assign(column.Format);
			vi.EditValue = treeList.InternalGetNodeValue(node, column);
			vi.ErrorIconText = treeList.GetColumnError(column, node);
			UpdateRowCellPaintAppearance(cell);
			vi.PaintAppearance = cell.PaintAppearance;
			// Editor buttons get full detail only when ShowButtonMode is ShowAlways or the cell
			// has focus.
			vi.DetailLevel = treeList.ShowButtonMode == ShowButtonModeEnum.ShowAlways || cell.Focused ? DevExpress.XtraEditors.Controls.DetailLevel.Full : DevExpress.XtraEditors.Controls.DetailLevel.Minimum;
			vi.CalcViewInfo(Graphics, MouseButtons.None, Point.Empty, valueRect);
		}
		/// <summary>A cell is painted with: the NodeCellStyle result over the focused-cell, column and row appearances.</summary>
		public virtual void UpdateRowCellPaintAppearance(CellInfo cell) {
			TreeListColumn column = cell.ColumnInfo.Column;
			RowInfo ri = cell.RowInfo;
			AppearanceObject app = new AppearanceObject();
			bool focusedCell = cell.Focused && treeList.OptionsSelection.EnableAppearanceFocusedCell && treeList.HasFocus;
			// InvertSelection flips the focused-cell look within the focused row: the focused cell
			// loses it and every other cell there gains it, whether or not the control has focus.
			if(treeList.OptionsSelection.InvertSelection) focusedCell = !focusedCell && ri.Node == treeList.FocusedNode;
			// The row state comes before the column's own cell appearance only for focused or
			// multi-selected rows; otherwise the row appearance is passed last.
			AppearanceObject rowState = ri.Node == treeList.FocusedNode || (ri.Selected && treeList.OptionsSelection.MultiSelect) ? ri.Appearance : null;
			AppearanceHelper.Combine(app, new AppearanceObject[] { focusedCell ? paintAppearance.FocusedCell : null, rowState, column.AppearanceCell, ri.Appearance },
				new AppearanceDefault(SystemColors.WindowText, SystemColors.Window, DefaultAlignment(column)));
			// The custom node cell style hook gets the combined appearance, and what it returns is
			// what the cell paints with.
			cell.PaintAppearance = treeList.InternalGetCustomNodeCellStyle(column, ri.Node, app);
			cell.Style = new ViewStyleExAppearance(cell.PaintAppearance);
		}
		static HorzAlignment DefaultAlignment(TreeListColumn column) {
			Type t = column.ColumnType;
			// Listed number types are right-aligned and bool centred; any other type is
			// left-aligned.
			if(t == typeof(int) || t == typeof(decimal) || t == typeof(double) || t == typeof(float) || t == typeof(long) || t == typeof(short)) return HorzAlignment.Far;
			if(t == typeof(bool)) return HorzAlignment.Center;
			return HorzAlignment.Near;
		}
		/// <summary>Marks the focused row and returns the area to repaint.</summary>
		public virtual Rectangle SetFocusedRowActive(int focusedRowIndex, bool hasFocus) {
			// Stays empty when the focused row is not on screen.
			Rectangle r = Rectangle.Empty;
			foreach(RowInfo ri in rowsInfo.Rows) {
				// Every row and cell is refreshed, since any of them may have lost or gained
				// focus.
				UpdateRowCondition(ri);
				foreach(CellInfo cell in ri.Cells) {
					cell.Focused = ri.Node == treeList.FocusedNode && cell.ColumnInfo.Column == treeList.FocusedColumn;
					UpdateCell(cell, cell.ColumnInfo.Column, ri.Node);
				}
				if(ri.VisibleIndex == focusedRowIndex) r = ri.Bounds;
			}
			return r;
		}
		public virtual void ChangeFocusedRow(RowInfo newRow, RowInfo oldRow) {
			// Only the two rows involved are redone, the old one first; a null row is skipped.
			foreach(RowInfo ri in new RowInfo[] { oldRow, newRow }) {
				if(ri == null) continue;
				UpdateRowCondition(ri);
				foreach(CellInfo cell in ri.Cells) {
					cell.Focused = ri.Node == treeList.FocusedNode && cell.ColumnInfo.Column == treeList.FocusedColumn;
					UpdateCell(cell, cell.ColumnInfo.Column, ri.Node);
				}
			}
		}
		/// <summary>
		/// Only the given row is refreshed, which covers a focus move between cells of one row.
		/// </summary>
		public virtual void ChangeFocusedCell(RowInfo row, int newIndex, int oldIndex) { ChangeFocusedRow(row, null); }
		/// <summary>How many rows from the given node fit into the rows area.</summary>
		public virtual int CalcVisibleNodeCount(TreeListNode top) {
			CreateResources();
			// The rects are computed if no rows area exists yet.
			if(viewRects.Rows.Height <= 0) CalcRects();
			return CalcVisibleNodeCount(top, viewRects.Rows.Height);
		}
		/// <summary>How many rows from the given node fit into a height.</summary>
		public virtual int CalcVisibleNodeCount(TreeListNode top, int height) {
			CreateResources();
			int count = 0, y = 0;
			for(TreeListNode node = top; node != null; node = TreeListNodesIterator.GetNextVisible(node)) {
				y += treeList.InternalCalcNodeHeight(node, rc.rowHeight);
				// A row that would pass the height is not counted, one that ends exactly on it is.
				// Example: height 100 and 18 px rows give 5.
				if(y > height) break;
				count++;
			}
			// With no start node the count is estimated from the row height; the result is never
			// below 1.
			if(top == null) count = height / Math.Max(1, rc.rowHeight);
			return Math.Max(1, count);
		}
		public virtual void CalcSummaryFooterInfo() {
			summaryFooterInfo.FooterItems.Clear();
			// Bounds are set even with the footer hidden, when its height is 0.
			summaryFooterInfo.Bounds = viewRects.Footer;
			summaryFooterInfo.FooterRect = viewRects.Footer;
			summaryFooterInfo.Style = rc.FooterPanelStyle;
			if(!treeList.OptionsView.ShowSummaryFooter) return;
			foreach(ColumnInfo ci in columnsInfo.Columns) {
				if(ci.Column == null || ci.Column.SummaryFooter == SummaryItemType.None) continue;
				TreeListColumn column = ci.Column;
				object value = treeList.GetSummaryValue(column);
				// Without a format string the value is shown as it is; a format that string.Format
				// rejects falls back to Convert.ToString.
				string format = column.SummaryFooterStrFormat.Length > 0 ? column.SummaryFooterStrFormat : "{0}";
				string text;
				try { text = string.Format(format, value); } catch(FormatException) { text = Convert.ToString(value); }
				// Each item sits under its header, inset 1 px on the left and right and 2 px at
				// the top and bottom.
				Rectangle r = new Rectangle(ci.Bounds.Left + 1, viewRects.Footer.Top + 2, ci.Bounds.Width - 2, viewRects.Footer.Height - 4);
				summaryFooterInfo.FooterItems.Add(new FooterItem(r, text, column, column.SummaryFooter));
			}
			// The recalculation flags are cleared only when the footer is shown.
			summaryFooterInfo.NeedsRecalcAll = summaryFooterInfo.NeedsRecalcRects = false;
		}
		/// <summary>
		/// 0 marks the focused row; -1 means no indicator image.
		/// </summary>
		public int GetRowIndicatorImageIndex(RowInfo ri) { return ri.Node == treeList.FocusedNode ? 0 : -1; }
		public RowInfo GetDragNodeRowInfo(TreeListNode node, int visibleIndex, int indentWidth) {
			RowInfo ri = rowsInfo[node];
			// A node already on screen reuses its row info; otherwise one is built at the top of
			// the rows area.
			return ri == null ? CreateRowInfo(node, visibleIndex, viewRects.Rows.Top) : ri;
		}

		/// <summary>Which part of the control lies under a point.</summary>
		public virtual TreeListHitTest GetHitTest(Point pt) {
			TreeListHitTest ht = new TreeListHitTest();
			ht.MousePoint = pt;
			if(!isValid) CalcViewInfo();
			// Areas are tested in a fixed order: outside the client, column panel, footer, rows,
			// then empty space below the rows.
			if(!viewRects.Client.Contains(pt)) { ht.HitInfoType = HitInfoType.None; return ht; }
			if(viewRects.ColumnPanel.Contains(pt)) {
				foreach(ColumnInfo ci in columnsInfo.Columns) {
					if(!ci.Bounds.Contains(pt)) continue;
					ht.ColumnInfo = ci;
					ht.MouseDest = ci.Bounds;
					if(ci.Type == ColumnInfo.ColumnInfoType.BehindColumn) { ht.HitInfoType = HitInfoType.BehindColumn; return ht; }
					// The last ColumnEdgeWidth pixels of a header are its edge rather than the
					// header itself.
					ht.HitInfoType = pt.X >= ci.Bounds.Right - ColumnEdgeWidth ? HitInfoType.ColumnEdge : HitInfoType.Column;
					return ht;
				}
				// A panel point outside every header is the indicator's corner when left of the
				// indicator's right edge.
				ht.HitInfoType = pt.X < viewRects.Client.Left + viewRects.IndicatorWidth ? HitInfoType.ColumnButton : HitInfoType.BehindColumn;
				return ht;
			}
			if(viewRects.Footer.Height > 0 && viewRects.Footer.Contains(pt)) {
				ht.HitInfoType = HitInfoType.SummaryFooter;
				// The loop does not stop at a match, so with overlapping items the last one wins.
				foreach(FooterItem item in summaryFooterInfo.FooterItems) if(item.ItemBounds.Contains(pt)) ht.FooterItem = item;
				return ht;
			}
			foreach(RowInfo ri in rowsInfo.Rows) {
				if(pt.Y < ri.Bounds.Top || pt.Y >= ri.Bounds.Bottom) continue;
				ht.RowInfo = ri;
				ht.MouseDest = ri.Bounds;
				// The bottom 2 px of a row's indicator count as its edge.
				if(ri.IndicatorRect.Contains(pt)) { ht.HitInfoType = pt.Y >= ri.Bounds.Bottom - 2 ? HitInfoType.RowIndicatorEdge : HitInfoType.RowIndicator; return ht; }
				// The hit area grows by 2 px on each side, so a 9 px button answers over 13 px. It
				// is tested before images and cells.
				Rectangle button = Rectangle.Inflate(ri.ButtonRect, 2, 2);
				if(!ri.ButtonRect.IsEmpty && button.Contains(pt)) { ht.HitInfoType = HitInfoType.Button; ht.MouseDest = ri.ButtonRect; return ht; }
				if(ri.StateImageRect.Contains(pt)) { ht.HitInfoType = HitInfoType.StateImage; return ht; }
				if(ri.SelectImageRect.Contains(pt)) { ht.HitInfoType = HitInfoType.SelectImage; return ht; }
				foreach(CellInfo cell in ri.Cells) {
					if(!cell.Bounds.Contains(pt)) continue;
					ht.CellInfo = cell;
					ht.ColumnInfo = cell.ColumnInfo;
					ht.MouseDest = cell.Bounds;
					ht.HitInfoType = HitInfoType.Cell;
					return ht;
				}
				// Row space with no cell is indent when left of the data area, otherwise plain
				// row.
				ht.HitInfoType = pt.X < ri.DataRect.Left ? HitInfoType.RowIndent : HitInfoType.Row;
				return ht;
			}
			ht.HitInfoType = HitInfoType.Empty;
			return ht;
		}
		public const int ColumnEdgeWidth = 4;
		public virtual void Dispose() {
			rc.Dispose();
			// The brush is nulled so TreeLineBrush would build a new one if read again.
			if(treeLineBrush != null) treeLineBrush.Dispose();
			treeLineBrush = null;
		}
	}
}
