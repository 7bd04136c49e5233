/*
 * Custom-draw data for the tree list's empty area, adding the rectangle passed as bc, exposed as
 * BehindColumn, to the base drawing arguments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraTreeList {
	public class CustomDrawEmptyAreaEventArgs : CustomDrawEventArgs {
		Rectangle behindColumn;
		public CustomDrawEmptyAreaEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, Rectangle bc) 
			: base(cache, r, st) {
			behindColumn = bc;
		}
		public Rectangle BehindColumn { get { return behindColumn;}}
	}
}
