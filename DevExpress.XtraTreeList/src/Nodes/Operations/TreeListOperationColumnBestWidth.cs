/*
 * Measures how wide a column must be to show its cells, footer and header. The constructor
 * prepares the view resources and picks the widest row style as a fallback. Execute runs once per
 * visited node and keeps the widest cell seen in bestWidth. FinalizeOperation then raises that
 * value to the footer and header widths, after which BestWidth holds the answer. All measuring
 * goes through the view info's Graphics.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	public class TreeListOperationColumnBestWidth : TreeListOperation {
		TreeList treeList;
		TreeListColumn column;
		ViewStyle rowStyle;
		int bestWidth;
		public TreeListOperationColumnBestWidth(TreeList treeList, TreeListColumn column) {
			this.treeList = treeList;
			this.column = column;
			// Resources are created here, before GetWidestRowStyle runs and before any measuring
			// through ViewInfo.Graphics.
			this.treeList.ViewInfo.CreateResources();
			rowStyle = treeList.GetWidestRowStyle();
			bestWidth = 0;
		}
		public override bool NeedsVisitChildren(TreeListNode node) {
			// With BestFitVisibleOnly off, every descendant is measured; with it on, children of
			// collapsed nodes are skipped.
			if(!treeList.BestFitVisibleOnly) return true;
			return node.Expanded;
		}
		public override void FinalizeOperation() {
			this.CalcFootersWidth();
			this.CalcCaptionWidth();
		}
		public override void Execute(TreeListNode node) {
			RepositoryItem edit = treeList.InternalGetCustomNodeCellEdit(column, node);
			BaseEditViewInfo viewInfo = edit.CreateViewInfo();
			viewInfo.Format.Assign(column.Format);
			viewInfo.EditValue = node[column];
			viewInfo.Style = column.Style;
			// A column without its own style is measured with the widest row style chosen in the
			// constructor.
			if(viewInfo.Style == null) viewInfo.Style = rowStyle;
			if(treeList.ShowButtonMode == ShowButtonModeEnum.ShowAlways)
				viewInfo.DetailLevel = DevExpress.XtraEditors.Controls.DetailLevel.Full;
			else
				viewInfo.DetailLevel = DevExpress.XtraEditors.Controls.DetailLevel.Minimum;
			// The cell width is the best-fit width plus 6 plus the column indent; for example, a
			// fit of 80 and an indent of 18 give 104.
			int neededWidth = viewInfo.CalcBestFit(graphics).Width + 6 + treeList.GetColumnIndent(column);
			if(neededWidth > bestWidth) bestWidth = neededWidth;
		}
		void CalcCaptionWidth() {
			ColumnInfo info = new ColumnInfo(column);
			info.Style = treeList.ViewInfo.RC.HeaderStyle;
			treeList.ViewInfo.CheckSortShape(info);
			info.Graphics = graphics;
			// The header needs its painter's minimum bounds plus 2, and bestWidth only ever grows
			// here.
			bestWidth = Math.Max(bestWidth, treeList.LookAndFeel.Painter.Header.CalcObjectMinBounds(info).Width + 2);
			info.Graphics = null;
		}
		void CalcFootersWidth() {
			// Footer widths count only when the summary footer or the row footer summary is shown.
			if(!treeList.IsSetOption(ViewOptionsFlags.ShowSummaryFooter) && !treeList.IsSetOption(ViewOptionsFlags.ShowRowFooterSummary)) return;
			FooterItem footerItem = this.treeList.ViewInfo.SummaryFooterInfo[this.column];
			ViewStyle style = this.treeList.ViewInfo.RC.FooterPanelStyle;
			// A footer item with a summary type is measured by the text it displays; otherwise the
			// column's footer format string is measured.
			if(footerItem != null && footerItem.ItemType != SummaryItemType.None)
				bestWidth = Math.Max(bestWidth, this.GetFooterBoundWidth(style, footerItem.ItemText));
			else
				bestWidth = Math.Max(bestWidth, this.GetFooterWidth(this.column.SummaryFooter, this.column.SummaryFooterStrFormat, style));
		}
		int GetFooterWidth(SummaryItemType it, string footerFmt, ViewStyle style) {
			if(it == SummaryItemType.None) return 0;
			int textClientWidth = GetFooterBoundWidth(style, footerFmt);
			// The result is the width of the format with its first {...} placeholder cut out, so
			// "Sum={0}" is measured as "Sum="; without both braces, the full format's width is
			// returned.
			int index = footerFmt.IndexOf('{', 0);
			if(index == -1) return textClientWidth;
			int index1 = footerFmt.IndexOf('}', index);
			if(index1 == -1) return textClientWidth;
			footerFmt = footerFmt.Remove(index, index1 - index + 1);
			return GetFooterBoundWidth(style, footerFmt);
		}
		int GetFooterBoundWidth(ViewStyle style, string text) {
			// The text size is padded by 2 on each side, turned from client bounds into full
			// bounds by the footer cell painter, then widened by 2 more on each side.
			Rectangle bounds = new Rectangle(Point.Empty, style.CalcTextSize(graphics, text, 0).ToSize());
			bounds.Inflate(2, 2);
			DevExpress.Utils.Drawing.FooterCellInfoArgs info = new DevExpress.Utils.Drawing.FooterCellInfoArgs(null);
			info.Bounds = bounds;
			bounds = treeList.LookAndFeel.Painter.FooterCell.CalcBoundsByClientRectangle(info);
			return Rectangle.Inflate(bounds, 2, 0).Width;
		}
		Graphics graphics { get { return treeList.ViewInfo.Graphics; } }
		public int BestWidth { get { return bestWidth; } }
	}
}
