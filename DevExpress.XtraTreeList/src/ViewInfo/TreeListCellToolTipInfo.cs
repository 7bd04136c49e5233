/*
 * Identifies the cell a tooltip belongs to by node, column and cell object, as an immutable value
 * with equality.
 */
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class TreeListCellToolTipInfo {
		TreeListNode node;
		TreeListColumn column;
		object cellObject;
		public TreeListCellToolTipInfo(TreeListNode node, TreeListColumn column, object cellObject) {
			this.node = node;
			this.column = column;
			this.cellObject = cellObject;
		}
		public TreeListNode Node {
			get { return node; }
		}
		public TreeListColumn Column {
			get { return column; }
		}
		public object CellObject {
			get { return cellObject; }
		}
		public override bool Equals(object obj) {
			TreeListCellToolTipInfo info = obj as TreeListCellToolTipInfo;
			if(info == null) return false;
			// Node and Column are compared with ==, and the cell object with object.Equals, so two
			// null cell objects count as equal.
			return info.Node == Node && info.Column == Column && object.Equals(info.CellObject, CellObject);
		}
		public override int GetHashCode() {
			// Equal infos produce equal strings, with 0 standing for any null part, so the hash
			// agrees with Equals.
			return string.Format("{0},{1},{2}", Node == null ? 0 : Node.GetHashCode(), Column == null ? 0 : Column.GetHashCode(), CellObject == null ? 0 : CellObject.GetHashCode()).GetHashCode();
		}
	}
}
