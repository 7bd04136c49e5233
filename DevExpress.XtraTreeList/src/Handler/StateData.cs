/*
 * Holds mouse and drag state shared by the tree list's input handling: the mouse-down hit test,
 * sizing line positions, the selection anchor, drag helpers and a lost-capture lock count. It
 * renders column and node drag bitmaps through the tree list painter. The RefreshDragArrow
 * overloads recompute the drag image index and invalidate the arrow only when the target row or
 * insert-before flag changes.
 */
using System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Dragging;

namespace DevExpress.XtraTreeList.Handler {
	public class StateData {
		public TreeListHitTest downHitTest;
		public DragMaster dragMaster;
		public DragScrollInfo dragInfo;
		internal MouseHover mouseHover;
		public int sizingLineX, sizingLineY;
		public Rectangle dragColumnRect;
		public Point lastDownPoint;
		public TreeListNode anchorNode;
		public bool canChangeAnchor;
		public TreeList treeList;
		int lockLostCaptureCounter;
		public StateData(TreeList treeList) {
			downHitTest = new TreeListHitTest();
			sizingLineX = sizingLineY = -1;
			dragColumnRect = Rectangle.Empty;
			lastDownPoint = Point.Empty;
			dragMaster = new DragMaster();
			dragInfo = new DragScrollInfo();
			this.treeList = treeList;
			mouseHover = new MouseHover(treeList);
			anchorNode = null;
			this.canChangeAnchor = true;
			lockLostCaptureCounter = 0;
		}
		/// <summary>
		/// Calls nest: the lock holds until every Begin is matched by a Cancel, since
		/// IsLostCaptureLocked only tests for a nonzero count.
		/// </summary>
		public void BeginLockLostCapture() {
			lockLostCaptureCounter++;
		}
		public void CancelLockLostCapture() {
			lockLostCaptureCounter--;
		}
		public Bitmap GetColumnDragBitmap(ColumnInfo ci) {
			Bitmap bmp = null;
			Graphics g = null;
			try {
				// Any failure while creating or drawing is swallowed, so the result is null if the
				// bitmap was never created, or a partly drawn bitmap otherwise.
				bmp = new Bitmap(ci.Bounds.Width, ci.Bounds.Height);
				g = Graphics.FromImage(bmp);
				treeList.Painter.DrawDragColumn(new DrawDragColumnEventArgs(g, treeList.ViewInfo.CloneDragInfo(ci)));
			}
			catch {
			}
			finally {
				if(g != null) g.Dispose();
			}
			return bmp;
		}
		public Bitmap GetNodeDragBitmap(TreeListNode node, int visibleIndex, int indentWidth) {
			Bitmap bmp = null;
			Graphics g = null;
			// Computed outside the try, so errors here reach the caller instead of being
			// swallowed.
			RowInfo dragRi = treeList.ViewInfo.GetDragNodeRowInfo(node, visibleIndex, indentWidth);
			try {
				bmp = new Bitmap(dragRi.RowRect.Width, dragRi.RowRect.Height);
				g = Graphics.FromImage(bmp);
				treeList.Painter.DrawDragNode(new DrawDragNodeEventArgs(g, dragRi));
			}
			catch {
			}
			finally {
				if(g != null) g.Dispose();
			}
			return bmp;
		}
		public void RefreshDragArrow(RowInfo ri, System.Windows.Forms.DragEventArgs drgevent) {
			if(dragInfo.RowInfo != ri) {
				dragInfo.RowInfo = ri;
				RefreshNodeDragImageIndex(drgevent);
				treeList.InvalidateDragArrow();
			}
		}
		public void RefreshDragArrow(bool insertBefore, System.Windows.Forms.DragEventArgs drgevent) {
			if(insertBefore != dragInfo.insertBefore) {
				dragInfo.insertBefore = insertBefore;
				RefreshNodeDragImageIndex(drgevent);
				treeList.InvalidateDragArrow();
			}
		}
		void RefreshNodeDragImageIndex(System.Windows.Forms.DragEventArgs drgevent) {
			CalcNodeDragImageIndexEventArgs args = GetCalcNodeDragImageIndexEventArgs(drgevent);
			if(args != null) {
				dragInfo.imageIndex = treeList.InternalCalcNodeDragImageIndex(args);
			}
		}
		CalcNodeDragImageIndexEventArgs GetCalcNodeDragImageIndexEventArgs(System.Windows.Forms.DragEventArgs drgevent) {
			if(dragInfo.RowInfo == null) return null;
			// Drag event coordinates are in screen space, so they are converted to the tree list's
			// client space.
			System.Drawing.Point ptm = treeList.PointToClient(new Point(drgevent.X, drgevent.Y));
			// The suggested index is 1 for insert-before and 0 otherwise; the event handler may
			// change it.
			return new CalcNodeDragImageIndexEventArgs(
				dragInfo.RowInfo.Node, 
				dragInfo.insertBefore ? 1 : 0, 
				ptm, 
				drgevent);
		}
		public bool IsLostCaptureLocked { get { return lockLostCaptureCounter != 0; } }
	}
}
