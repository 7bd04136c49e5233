/*
 * Holds the rectangles and measures of one view layout.
 */
using System.Drawing;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class ViewRects {
		public Rectangle ClipRectangle, Window, Client, ColumnPanel, Rows, Footer, EmptyRows, EmptyBehindColumn, BeyondScrollSquare;
		public int ColumnTotalWidth, IndicatorWidth, LevelWidth, RowsTotalHeight, MaxIndents;
		public Size SortShapeSize;
		public virtual void Clear() {
			// Clear sets every rectangle to empty and LevelWidth to 18, but leaves MaxIndents and
			// SortShapeSize unchanged.
			Client = Rectangle.Empty;
			ClipRectangle = Window = EmptyRows = ColumnPanel = Rows = Footer = EmptyBehindColumn = BeyondScrollSquare = Client;
			ColumnTotalWidth = 0;
			IndicatorWidth = 0;
			LevelWidth = 18;
			RowsTotalHeight = 0;
		}
		public bool IsColumnRectVisible(Rectangle bounds) {
			// A column panel of (0, 0, 400, 20) with IndicatorWidth 12 gives the area (12, 0, 388,
			// 20); a header starting at x 10 is partly outside it, so the result is false.
			Rectangle columnArea = new Rectangle(ColumnPanel.Left + IndicatorWidth, ColumnPanel.Top, ColumnPanel.Width - IndicatorWidth, ColumnPanel.Height);
			return columnArea.Contains(bounds);
		}
	}
}
