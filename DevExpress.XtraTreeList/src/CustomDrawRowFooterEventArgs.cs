/*
 * Custom-draw data for a node's whole row footer, adding that node to the footer panel arguments.
 */
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraTreeList {
	public class CustomDrawRowFooterEventArgs : CustomDrawFooterEventArgs {
		TreeListNode node;
		public CustomDrawRowFooterEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, ObjectPainter painter, TreeListNode node) 
			: base(cache, r, st, painter) {
			this.node = node;
		}
		public TreeListNode Node { get { return node; } }
	}
}
