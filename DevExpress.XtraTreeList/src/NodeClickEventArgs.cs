/*
 * Event data for a click on a node, carrying the node and the click point.
 */
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class NodeClickEventArgs : NodeEventArgs {
		Point point;
		public NodeClickEventArgs(TreeListNode node, Point point) : base(node) {
			this.point = point;
		}
		public Point Point { get { return point;} }
	}
}
