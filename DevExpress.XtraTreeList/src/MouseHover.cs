/*
 * Tracks which column header and which editor cell the mouse is over, and invalidates only the
 * areas whose hot-track state changes. For each hit test, CheckMouseHotTrack checks columns first
 * and cells second. Each check compares the new target with the stored one, repaints the old and
 * new targets, then stores the new one. The stored cell, column and editor button carry over
 * between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.ViewInfo;
namespace DevExpress.XtraTreeList {
	internal class MouseHover {
		TreeList treeList;
		CellInfo cellInfo;
		ColumnInfo columnInfo;
		EditorButton button;
		
		internal MouseHover(TreeList treeList) {
			cellInfo = null;
			columnInfo = null;
			button = null;
			this.treeList = treeList;
		}
		internal void CheckMouseHotTrack(TreeListHitTest ht) {
			CheckColumnHotTrack(ht);
			CheckCellHotTrack(ht);
		}

		private void CheckCellHotTrack(TreeListHitTest ht) {
			// In ShowOnlyInEditor mode cell tracking is skipped and the stored cell and button are
			// left untouched.
			if(treeList.ShowButtonMode == ShowButtonModeEnum.ShowOnlyInEditor) return;
			CellInfo cell = null;
			EditorButton button = null;
			// If the mouse is not inside a cell's value area, the point stays at (-1,-1), so the
			// cell that was previously hot is recalculated with a point outside it.
			Point p = new Point(-1, -1);
			if(IsEditorCellTest(ht)) {
				cell = ht.CellInfo;
				p = ht.MousePoint;
				DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs hitInfo = cell.EditorViewInfo.CalcHitInfo(p).HitObject as DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs;
				if(hitInfo != null)
					button = hitInfo.Button;
			}
			// When the cell changes, both the old and the new cell are recalculated and repainted.
			// When the cell is the same but the button under the mouse changed, only that cell is.
			if(this.cellInfo != cell) {
				UpdateCell(this.cellInfo, p);
				UpdateCell(cell, p);
			}
			else if(this.button != button)
				UpdateCell(cell, p);
			this.cellInfo = cell;
			this.button = button;
		}
		private bool IsEditorCellTest(TreeListHitTest ht) {
			if(ht != null && ht.HitInfoType == HitInfoType.Cell) {
				return ht.CellInfo.CellValueRect.Contains(ht.MousePoint);
			}
			return false;
		}
		private void UpdateCell(CellInfo cell, Point pt) {
			if(cell != null) {
				cell.CalcViewInfo(null, pt);
				treeList.Invalidate(cell.Bounds);
			}
		}
		
		private void CheckColumnHotTrack(TreeListHitTest ht) {
			ColumnInfo col = null;
			if(ht != null) {
				// A header hit with no Column attached counts as no column, which clears any hot
				// column.
				if(ht.HitInfoType == HitInfoType.Column || ht.HitInfoType == HitInfoType.ColumnEdge)
					if(ht.ColumnInfo.Column != null) col = ht.ColumnInfo;
			}
			if(columnInfo != col) {
				UpdateColumn(this.columnInfo, false);
				UpdateColumn(col, true);
				this.columnInfo = col;
			}
		}
		private void UpdateColumn(ColumnInfo col, bool mouseOver) {
			if(col != null) {
				col.MouseOver = mouseOver;
				treeList.Invalidate(col.Bounds);
			}
		}

	}
}
