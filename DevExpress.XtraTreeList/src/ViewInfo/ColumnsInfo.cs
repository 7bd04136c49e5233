/*
 * Keeps the header entries of a layout pass. ColumnsInfo stores ColumnInfo entries, which can
 * stand for real columns, the column button or the area behind the columns, and finds them by
 * linear search. ColumnInfo keeps one header's column, kind, caption and its pressed and hot bits
 * in the inherited State.
 */
using System.Collections;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class ColumnsInfo {
		public ArrayList Columns;
		public ArrayList CellWidthes;
		public ColumnsInfo() {
			Columns = new ArrayList();
			CellWidthes = new ArrayList();
		}
		public int ColumnsCount {
			get {
				int n = 0;
				foreach(ColumnInfo cInfo in Columns) {
					// Counts only real column entries, skipping button and behind-column entries,
					// so the result can be less than Columns.Count.
					if(cInfo.Type == ColumnInfo.ColumnInfoType.Column) n++;
				}
				return n;
			}
		}
		public ColumnInfo this[TreeListColumn col] {
			get {
				// Without this guard, a null lookup could return an entry built with a null
				// column.
				if(col == null) return null;
				foreach(ColumnInfo cInfo in Columns) {
					if(cInfo.Column == col) return cInfo;
				}
				return null;
			}
		}
	}
	public class ColumnInfo : HeaderObjectInfoArgs {
		TreeListColumn column;
		ColumnInfoType type;
		HorzAlignment defaultCellTextAlignment;
		public enum ColumnInfoType { Column, ColumnButton, BehindColumn };
		public ColumnInfo(TreeListColumn column) {
			this.column = column;
			// A null column is allowed and gives an empty caption, but such an entry must not use
			// TreeList, which reads Column.TreeList.
			this.Caption = (Column == null) ? string.Empty : Column.Caption;
			type = ColumnInfoType.Column;
			defaultCellTextAlignment = HorzAlignment.Near;
		}
		public bool Pressed {
			get { return IsSetState(ObjectState.Pressed); }
			set {
				// Each setter changes only its own bit: from Hot, setting Pressed gives Hot |
				// Pressed, and clearing MouseOver then leaves Pressed.
				if(Pressed == value) return;
				SetState(ObjectState.Pressed, value); 
			}
		}
		public bool MouseOver {
			get { return IsSetState(ObjectState.Hot); }
			set {
				if(MouseOver == value) return;
				SetState(ObjectState.Hot, value);
			}
		}
		bool IsSetState(ObjectState objectState) {
			return (State & objectState) != ObjectState.Normal;
		}
		void SetState(ObjectState objectState, bool check) {
			if(check) State |= objectState;
			else State &= ~objectState;
		}
		public TreeListColumn Column { get { return column; } }
		public TreeList TreeList { get { return Column.TreeList; } }
		public Rectangle SortShapeRect {
			get {
				// The first inner element is taken as the sort shape; with no inner elements the
				// result is empty.
				if(InnerElements.Count == 0) return Rectangle.Empty;
				return ((GraphicsInfoArgs)InnerElements[0].ElementInfo).Bounds;
			}
		}
		public ColumnInfoType Type {
			get { return type; }
			set { type = value;} 
		}
		public DevExpress.Utils.HorzAlignment DefaultCellTextAlignment {
			get { return defaultCellTextAlignment; }
			set { defaultCellTextAlignment = value; }
		}
	}
}
