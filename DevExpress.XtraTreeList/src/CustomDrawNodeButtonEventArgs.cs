/*
 * Custom-draw data for a node's expand/collapse button: the object arguments are an
 * OpenCloseButtonInfoArgs in the normal state, and the constructor copies the node's expanded flag
 * into them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CustomDrawNodeButtonEventArgs : CustomDrawEventArgs {
		TreeListNode node;
		public CustomDrawNodeButtonEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListNode node, ObjectPainter painter) : base(cache, r, st, painter) {
			this.node = node;
			((OpenCloseButtonInfoArgs)fObjectArgs).Opened = Expanded;
		}

		protected override StyleObjectInfoArgs CreateObjectArgs(GraphicsCache cache, Rectangle r, ViewStyle st) {
			return new OpenCloseButtonInfoArgs(cache, r, false, st, ObjectState.Normal);
		}

		public TreeListNode Node { get { return node;} }
		/// <summary>
		/// Read live from the node, so it can differ from the Opened value copied at construction.
		/// </summary>
		public bool Expanded { get {return Node.Expanded; } }
	}
}
