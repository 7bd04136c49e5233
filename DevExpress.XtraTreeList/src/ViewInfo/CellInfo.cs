/*
 * Holds one cell's layout and paint data and uses an editor view info to measure it.
 * CreateViewInfo must run first, because until then CalcViewInfo, Bounds, CellValueRect and Item
 * all dereference a null editor view info. Style must also be set before any CalcViewInfo call.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using System.Drawing;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class CellInfo {
		ColumnInfo columnInfo;
		RowInfo rowInfo;
		BaseEditViewInfo editorViewInfo;
		ViewStyle style, parentStyle;
		bool focused;
		public CellInfo(ColumnInfo columnInfo, RowInfo rowInfo) {
			this.columnInfo = columnInfo;
			this.rowInfo = rowInfo;
			editorViewInfo = null;
			style = parentStyle = null;
			focused = false;
		}
		public virtual void CreateViewInfo() {
			RepositoryItem item = ColumnInfo.Column.TreeList.InternalGetCustomNodeCellEdit(ColumnInfo.Column, RowInfo.Node);
			// A null item from the lookup would throw here, so the tree list must always supply an
			// item for the column and node.
			EditorViewInfo = item.CreateViewInfo();
		}
		public void CalcViewInfo(Graphics g) {
			// Both short overloads pass CellValueRect, the editor's current bounds, so they
			// recalculate within the bounds of the last calculation.
			CalcViewInfo(g, Point.Empty, CellValueRect);
		}
		public void CalcViewInfo(Graphics g, Point pt) {
			CalcViewInfo(g, pt, CellValueRect);
		}
		public virtual void CalcViewInfo(Graphics g, Point pt, Rectangle bounds) {
			// The parent link is set only for the calculation and is cleared in the finally block.
			// Style therefore never keeps pointing at ParentStyle afterward, even when the editor
			// throws.
			Style.RealParent = ParentStyle;
			EditorViewInfo.Style = Style;
			try {
				EditorViewInfo.CalcViewInfo(g, System.Windows.Forms.MouseButtons.None, pt, bounds);
			}
			finally {
				Style.RealParent = null;
			}
		}
		public bool Focused {
			get { return focused; }
			set { focused = value; }
		}
		public ViewStyle Style {
			get { return style; }
			set { style = value; }
		}
		public ViewStyle ParentStyle {
			get { return parentStyle; }
			set { parentStyle = value; }
		}
		public virtual Rectangle Bounds {
			// Adds CellTextIndent on every side: editor bounds (10, 20, 100, 16) give (9, 19, 102,
			// 18).
			get { return Rectangle.Inflate(EditorViewInfo.Bounds, CellTextIndent, CellTextIndent); }
		}
		public virtual Rectangle CellValueRect {
			get { return EditorViewInfo.Bounds; }
		}
		public virtual RepositoryItem Item {
			get { return EditorViewInfo.Item; }
		}
		public BaseEditViewInfo EditorViewInfo {
			get { return editorViewInfo; }
			set { editorViewInfo = value; }
		}
		/// <summary>The appearance the cell is painted with.</summary>
		public AppearanceObject PaintAppearance = new AppearanceObject();
		public ColumnInfo ColumnInfo { get { return columnInfo; } }
		public RowInfo RowInfo { get { return rowInfo; } }
		public static int CellTextIndent { get { return 1; } }
	}
}
