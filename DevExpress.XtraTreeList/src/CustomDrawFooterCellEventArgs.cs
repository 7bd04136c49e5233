/*
 * Custom-draw data for one footer summary cell: CreateObjectArgs makes the painter's object
 * arguments a FooterCellInfoArgs, the cell text is kept there, and the column and summary type are
 * recorded alongside.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList {
	public class CustomDrawFooterCellEventArgs : CustomDrawEventArgs {
		TreeListColumn column;
		SummaryItemType itemType;
		public CustomDrawFooterCellEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListColumn column, SummaryItemType itemType, string text, ObjectPainter painter)
			: base(cache, r, st, painter) {
			this.column = column;
			this.itemType = itemType;
			Text = text;
		}
		protected override StyleObjectInfoArgs CreateObjectArgs(GraphicsCache cache, Rectangle r, ViewStyle st) {
			FooterCellInfoArgs res = new FooterCellInfoArgs(cache);
			res.Style = st;
			res.Bounds = r;
			return res;
		}

		public TreeListColumn Column { get { return column;}}
		public SummaryItemType ItemType { get { return itemType;} }
		/// <summary>
		/// Reads and writes DisplayText on ObjectArgs cast to FooterCellInfoArgs, so ObjectArgs
		/// must be of that type; a null value is stored as an empty string.
		/// </summary>
		public string Text { get { return ((FooterCellInfoArgs)ObjectArgs).DisplayText;} set {
													   if(value == null) value = string.Empty;
													   ((FooterCellInfoArgs)ObjectArgs).DisplayText = value;} }	
	}
}
