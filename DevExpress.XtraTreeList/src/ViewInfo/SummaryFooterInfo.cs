/*
 * Describes a footer panel and its per-column items. RowFooterInfo extends it for the footer under
 * one node and links it to the row it follows.
 */
using System.Collections;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class SummaryFooterInfo : FooterPanelInfoArgs {
		public Rectangle FooterRect;
		public ArrayList FooterItems;
		bool needsRecalcAll, needsRecalcRects;
		public SummaryFooterInfo() : base((GraphicsCache)null, 1, 0) {
			FooterRect = Rectangle.Empty;
			FooterItems = new ArrayList();
			// Both flags start true, so the first layout pass computes everything.
			needsRecalcAll = needsRecalcRects = true;
		}
		public FooterItem this[TreeListColumn column] {
			get {
				foreach(FooterItem fItem in FooterItems) {
					// Searches linearly by column reference and returns null when the column has
					// no item.
					if(fItem.Column == column) return fItem;
				}
				return null;
			}
		}
		public bool NeedsRecalcAll {
			get { return needsRecalcAll; }
			set { needsRecalcAll = value; }
		}
		public bool NeedsRecalcRects {
			get { return needsRecalcRects; }
			set { needsRecalcRects = value; }
		}
	}
	public class RowFooterInfo : SummaryFooterInfo {
		public IndentInfo IndentInfo;
		public Rectangle IndicatorRect;
		public Nodes.TreeListNode Node;
		public RowInfo RowAbove;
		public int Level;
		/// <summary>
		/// The base constructor runs first, so row footers also start with both recalculation flags
		/// set.
		/// </summary>
		public RowFooterInfo(Nodes.TreeListNode node, RowInfo rowAbove) {
			IndentInfo = new IndentInfo();
			IndicatorRect = Rectangle.Empty;
			Node = node;
			RowAbove = rowAbove;
			Level = 0;
		}
	}
}
