/*
 * Holds the row and row-footer layout entries of one pass and looks rows up by node reference.
 */
using System.Collections;
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class RowsInfo {
		public int IncreaseVisibleRows;
		public ArrayList Rows, RowFooters;
		public RowsInfo() {
			Rows = new ArrayList();
			RowFooters = new ArrayList();
			IncreaseVisibleRows = 0;
		}
		public int SelectedCount {
			get {
				int n = 0;
				for(int i = 0; i < Rows.Count; i ++) {
					RowInfo row = (RowInfo)Rows[i];
					if(row.Selected) n ++;
				}
				return n;
			}
		}
		public RowInfo this[TreeListNode node] {
			get {
				if(node == null) return null;
				foreach(RowInfo rInfo in Rows) {
					if(rInfo.Node == node) return rInfo;
				}
				return null;
			}
		}
		/// <summary>
		/// Clear leaves IncreaseVisibleRows unchanged.
		/// </summary>
		public void Clear() {
			Rows.Clear();
			RowFooters.Clear();
		}		
		public int GetUnvisibleRowFooterLinesCount(RowInfo rowAbove, int bottomY) {
			int n = 0;
			foreach(RowFooterInfo footer in RowFooters) {
				// Counts this row's footers whose bottom lies below bottomY: footer bottoms of 120
				// and 140 against a bottomY of 130 give 1.
				if(footer.RowAbove == rowAbove && footer.FooterRect.Bottom > bottomY ) n++;
			}
			return n;
		}
	}
}
