/*
 * Custom-draw data for the footer panel, whose override makes the object arguments a
 * FooterPanelInfoArgs built with LinePosition.Right and LinePosition.None.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraTreeList {
	public class CustomDrawFooterEventArgs : CustomDrawEventArgs {
		public CustomDrawFooterEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, ObjectPainter painter) 
			: base(cache, r, st, painter) {
		}
		protected override StyleObjectInfoArgs CreateObjectArgs(GraphicsCache cache, Rectangle r, ViewStyle st) {
			return new FooterPanelInfoArgs(cache, st, r, LinePosition.Right, LinePosition.None);
		}
	}
}
