/*
 * Custom-draw data for a single node cell, bundling the editor view info and painter with the
 * cell's node, column and focus flag so a handler can draw or restyle the cell.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs {
		TreeListNode node;
		TreeListColumn column;
		BaseEditViewInfo viewInfo;
		BaseEditPainter painter;
		string cellText;
		bool focused;

		public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, 
			BaseEditPainter painter, TreeListColumn column, TreeListNode node, BaseEditViewInfo viewInfo, bool focused) :
			base(cache, r, st) {
			this.node = node;
			this.column = column;
			this.painter = painter;
			this.viewInfo = viewInfo;
			// The display text is copied once here; later CellText changes stay in this object and
			// are not written back to viewInfo.
			this.cellText = viewInfo.DisplayText;
			this.focused = focused;
		}
		public TreeListNode Node { get { return node;}}
		public TreeListColumn Column { get { return column;}}
		/// <summary>
		/// Read from the editor view info on each call rather than stored.
		/// </summary>
		public object CellValue { get { return EditViewInfo.EditValue; } }
		public string CellText { 
			get { return cellText;} 
			set { cellText = value == null ? string.Empty : value;}
		}
		public bool Focused { get { return focused;}}
		public BaseEditViewInfo EditViewInfo { get { return viewInfo; } }
		public BaseEditPainter EditPainter { get {return painter;} }
	}
}
