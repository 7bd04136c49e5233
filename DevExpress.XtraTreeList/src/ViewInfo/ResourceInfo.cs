/*
 * Caches the styles, sizes and five tree-line brushes a layout pass reads. CreateBrushes must run
 * after EmptyStyle and the row styles are set. It disposes any previous brushes, then builds one
 * brush per row kind (even, odd, focused, hidden selection, selected) from the given style's fore
 * color. Dispose releases only these five brushes and does not dispose the styles or
 * ControlBackBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class ResourceInfo: System.IDisposable {
		public bool NeedsRestore;
		public ViewStyle VertLineStyle,  HorzLineStyle;
		public ViewStyle EmptyStyle,  OddRowStyle,  EvenRowStyle,  FocusedRowStyle,  HideSelectionStyle,  HeaderStyle,  GroupFooterStyle,  FooterPanelStyle,  SelectedRowStyle,  PreviewStyle,  PressedColumnStyle, GroupButtonStyle,
			FocusedCellStyle, RowStyle;
		public Brush treeLineFocusedBrush, treeLineHideBrush, treeLineSelectionBrush;
		Brush treeLineEvenBrush, treeLineOddBrush;
		public Brush ControlBackBrush;
		public System.Drawing.Size StateImageSize, SelectImageSize;
		internal int minRowHeight, rowHeight, previewRowHeight, columnPanelHeight,
			footerPanelHeight, groupFooterHeight, PlusMinusButtonSize, groupFooterCellHeight;
		internal int hlw, vlw;
		public ResourceInfo() {
			NeedsRestore = true;
			this.VertLineStyle = this.HorzLineStyle = this.EmptyStyle = this.OddRowStyle
				= this.EvenRowStyle = this.FocusedRowStyle = this.HideSelectionStyle = this.HeaderStyle = this.FooterPanelStyle
				= this.GroupFooterStyle = this.SelectedRowStyle = this.PreviewStyle = this.PressedColumnStyle = this.GroupButtonStyle
				= this.FocusedCellStyle = this.RowStyle = null;
			this.treeLineEvenBrush = this.treeLineOddBrush = this.treeLineFocusedBrush = this.treeLineHideBrush = this.treeLineSelectionBrush = null;
			ControlBackBrush = null;
			StateImageSize = SelectImageSize = Size.Empty;
			this.minRowHeight = this.rowHeight = previewRowHeight = columnPanelHeight
				= footerPanelHeight = groupFooterHeight = PlusMinusButtonSize = groupFooterCellHeight = 0;
			hlw = vlw = 0;
		}
		public virtual void Dispose() {
			DestroyBrushes();
		}
		public int GroupFooterHeight { get { return groupFooterHeight; } }
		/// <summary>
		/// A true even selects EvenRowStyle and false selects OddRowStyle; the tree-line brush
		/// getter below follows the same rule.
		/// </summary>
		public ViewStyle GetOddEvenRowStyle(bool even) {
			return even ? this.EvenRowStyle : this.OddRowStyle;
		}
		public Brush GetOddEvenTreeLineBrush(bool even) {
			return even ? treeLineEvenBrush : treeLineOddBrush;
		}
		public virtual void CreateBrushes(ViewStyle vs, LineStyle style, bool isIndentAsRowStyle) {
			DestroyBrushes();
			// EmptyStyle.BackColor is read on every call, so EmptyStyle must be non-null even for
			// Solid or None lines.
			treeLineEvenBrush = GetTreeLineBrush(vs, EvenRowStyle, EmptyStyle.BackColor, style, isIndentAsRowStyle);
			treeLineOddBrush = GetTreeLineBrush(vs, OddRowStyle, EmptyStyle.BackColor, style, isIndentAsRowStyle);
			treeLineFocusedBrush = GetTreeLineBrush(vs, FocusedRowStyle, EmptyStyle.BackColor, style, isIndentAsRowStyle);
			treeLineHideBrush = GetTreeLineBrush(vs, HideSelectionStyle, EmptyStyle.BackColor, style, isIndentAsRowStyle);
			treeLineSelectionBrush = GetTreeLineBrush(vs, SelectedRowStyle, EmptyStyle.BackColor, style, isIndentAsRowStyle);
		}
		/// <summary>
		/// Solid returns a new brush of the style's fore color rather than the style's own ForeBrush,
		/// so DestroyBrushes disposes only brushes created here.
		/// </summary>
		protected internal virtual Brush GetTreeLineBrush(ViewStyle foreStyle, ViewStyle backStyle, Color canvasBkColor, LineStyle lineStyle, bool isIndentAsRowStyle) {
			if(lineStyle == LineStyle.Solid) return new SolidBrush(foreStyle.ForeColor);
			// None still returns a new brush, of Color.Empty, so DestroyBrushes can dispose all
			// five brushes without null checks.
			if(lineStyle == LineStyle.None) return new SolidBrush(Color.Empty);
			// Any other style is cast to HatchStyle. The hatch background is the canvas color
			// unless indents take the row style; in that case the odd brush, for example, takes
			// OddRowStyle.BackColor.
			return new HatchBrush((HatchStyle)lineStyle, foreStyle.ForeColor, !isIndentAsRowStyle ? canvasBkColor : backStyle.BackColor);
		}
		protected virtual void DestroyBrushes() {
			// The even brush serves as the marker for all five, since CreateBrushes sets them
			// together. Nulling them afterward makes a second Dispose do nothing.
			if(treeLineEvenBrush == null) return;
			treeLineEvenBrush.Dispose();
			treeLineOddBrush.Dispose();
			treeLineFocusedBrush.Dispose();
			treeLineHideBrush.Dispose();
			treeLineSelectionBrush.Dispose();
			this.treeLineEvenBrush = this.treeLineOddBrush = this.treeLineFocusedBrush = this.treeLineHideBrush = this.treeLineSelectionBrush = null;
		}
	}
}
