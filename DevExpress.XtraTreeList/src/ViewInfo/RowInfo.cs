/*
 * Holds the computed layout of one displayed row: its node, the rectangles of the row's parts,
 * level and indent, styles and image data, cells and line segments. Index fields start at -1,
 * NodeHeight at -1 and strings at empty until a layout pass fills them.
 */
using System.Collections;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class RowInfo : StyleObjectInfoArgs {
		public ArrayList Cells, Lines, FloatLines;
		public Rectangle RowRect, ButtonRect, DataRect, StateImageRect, SelectImageRect, PreviewRect, IndicatorRect;
		public TreeListNode Node;
		public int VisibleIndex, Level, Indent, PreviewIndent, NodeHeight;
		public bool Expanded, Even, Selected;
		public string PreviewText, ErrorText;
		public ViewStyle PreviewStyle, ButtonStyle;
		public int IndicatorImageIndex, StateImageIndex, SelectImageIndex;
		public Point StateImageLocation, SelectImageLocation;
		public IndentInfo IndentInfo;
		public RowFooterInfo LastFooter;
		public IndicatorObjectInfoArgs IndicatorInfo = new IndicatorObjectInfoArgs();
		/// <summary>The area of the cells, right of the indent and the node images.</summary>
		public Rectangle DataBounds { get { return DataRect; } }
		public RowInfo() {
			Cells = new ArrayList();
			Lines = new ArrayList();
			FloatLines = new ArrayList();
			RowRect = new Rectangle();
			IndentInfo = new IndentInfo();
			IndicatorRect = PreviewRect = DataRect = ButtonRect = StateImageRect = SelectImageRect 
				= RowRect = new Rectangle();
			Selected = Expanded = Even = false;
			Node = null;
			LastFooter = null;
			Level = 0;
			PreviewIndent = Indent = 0;
			VisibleIndex = -1;
			NodeHeight = -1;
			PreviewText = ErrorText = string.Empty;
			PreviewStyle = ButtonStyle = null;
			IndicatorImageIndex = StateImageIndex = SelectImageIndex = -1;
			StateImageLocation = SelectImageLocation = Point.Empty;
		}
		/// <summary>
		/// Searches the cells linearly by column reference and returns null when no cell belongs to
		/// the column.
		/// </summary>
		public CellInfo this[TreeListColumn col] {
			get {
				foreach(CellInfo cInfo in Cells) {
					if(cInfo.ColumnInfo.Column == col) return cInfo;
				}
				return null;
			}
		}
		public void AddLineInfo(int x, int y, int width, int height, Brush brush) {
			// Both overloads append only to Lines; FloatLines is not touched here.
			Lines.Add(new LineInfo(x, y, width, height, brush));
		}
		public void AddLineInfo(Rectangle r, Brush brush) {
			Lines.Add(new LineInfo(r, brush));
		}
		/// <summary>
		/// Keeps the location and width of the inherited Bounds and changes only the height: (0,
		/// 40, 300, 18) with h = 25 gives (0, 40, 300, 25). RowRect is not updated.
		/// </summary>
		public void SetHeight(int h) { Bounds = new Rectangle(Bounds.Location, new Size(Bounds.Width, h)); }
	}
}
