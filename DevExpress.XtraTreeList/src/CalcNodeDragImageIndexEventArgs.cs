/*
 * Event data for choosing the drag image while a node is dragged over another node; a handler may
 * replace the suggested index.
 */
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CalcNodeDragImageIndexEventArgs : NodeEventArgs {
		System.Drawing.Point ptClient;
		System.Windows.Forms.DragEventArgs dragArgs;
		int imageIndex;
		public CalcNodeDragImageIndexEventArgs(TreeListNode overNode, int imageIndex, Point ptClient, System.Windows.Forms.DragEventArgs dragArgs) : base(overNode) {
			this.imageIndex = imageIndex;
			this.ptClient = ptClient;
			this.dragArgs = dragArgs;
		}
		public Point PtClient { get { return ptClient; } }
		public System.Windows.Forms.DragEventArgs DragArgs { get { return dragArgs; } }
		/// <summary>
		/// The setter takes any value without a range check.
		/// </summary>
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; } }
	}
}
