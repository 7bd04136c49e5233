/*
 * Custom-draw data for a summary cell in a node's row footer: the footer cell arguments plus the
 * node whose footer is drawn.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CustomDrawRowFooterCellEventArgs : CustomDrawFooterCellEventArgs {
		TreeListNode node;
		public CustomDrawRowFooterCellEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListColumn column, TreeListNode node, SummaryItemType itemType, string text, ObjectPainter painter)
			: base(cache, r, st, column, itemType, text, painter) {
			this.node = node;
		}
		public TreeListNode Node { get { return node;} }
	}
}
