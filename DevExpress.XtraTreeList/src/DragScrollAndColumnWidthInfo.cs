/*
 * Holds the state of one drag operation over the tree list: a scroll timer that Go starts and Stop
 * halts, an expand timer that restarts whenever the current row changes, and the insert position,
 * image index and mouse point. It also keeps a latch that records whether the drop effect was ever
 * changed. Reset stops both timers and clears everything, and Dispose releases both timers.
 * ColumnWidthInfo pairs a column with the width it had when it was captured.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
namespace DevExpress.XtraTreeList {
	public class DragScrollInfo : IDisposable {
		#region fields
		private bool customDragDrop;
		private RowInfo rowInfo;
		private DragDropEffects lastEffect;
		internal bool scrollLock;
		internal bool insertBefore;
		internal System.Timers.Timer scrollTimer;
		internal System.Windows.Forms.Timer expandTimer;
		internal Point mouse;
		internal int imageIndex;

		/// <summary>
		/// The expand timer waits 1000 ms. Reset then sets every other field to its idle value and
		/// leaves both timers disabled.
		/// </summary>
		public DragScrollInfo() {
			scrollLock = false;
			scrollTimer = new System.Timers.Timer();
			expandTimer = new System.Windows.Forms.Timer();
			expandTimer.Interval = 1000;
			Reset();
		}
		#endregion

		#region public
		public void Reset() {
			Stop();
			expandTimer.Enabled = false;
			rowInfo = null;
			insertBefore = false;
			imageIndex = -1;
			customDragDrop = false;
			mouse = Point.Empty;
			lastEffect = DragDropEffects.None;
		}
		public void Dispose() {
			scrollTimer.Dispose();
			expandTimer.Dispose();
		}
		/// <summary>
		/// The interval is applied only while the timer is off, so calling Go again during a scroll
		/// keeps the first interval until Stop is called.
		/// </summary>
		public void Go(int interval) {
			if(!scrollTimer.Enabled) {
				scrollTimer.Interval = interval;
				scrollTimer.Enabled = true;
			}
		}
		public void Stop() {
			if(scrollTimer.Enabled) scrollTimer.Enabled = false;
		}
		/// <summary>
		/// This latch only turns on. If LastEffect is Copy and effect is Move, CustomDragDrop
		/// becomes true and stays true until Reset, and from then on the LastEffect setter ignores
		/// every write.
		/// </summary>
		public void CheckCustomDragDrop(DragDropEffects effect) {
			if(!CustomDragDrop)
				customDragDrop = LastEffect != effect;
		}
		#endregion

		#region Properties
		public bool CustomDragDrop { get { return customDragDrop; } }
		public DragDropEffects LastEffect {
			get { return lastEffect; }
			set {
				if(!CustomDragDrop)
					lastEffect = value;
			}
		}
		public RowInfo RowInfo {
			get { return rowInfo; }
			set {
				// Assigning the same row returns early, so the expand countdown keeps running
				// instead of starting over.
				if(RowInfo == value) return;
				rowInfo = value;
				// Turning the timer off and then on restarts its full interval for the new row,
				// and a null row leaves it off.
				expandTimer.Enabled = false;
				expandTimer.Enabled = RowInfo != null;
			}
		}
		#endregion
	}
   
	internal class ColumnWidthInfo {
		internal TreeListColumn Column;
		internal int Width;
		/// <summary>
		/// Width is a snapshot of VisibleWidth taken here and is not updated later if the column is
		/// resized.
		/// </summary>
		internal ColumnWidthInfo(TreeListColumn col) {
			Column = col;
			Width = col.VisibleWidth;
		}
		internal ColumnWidthInfo() {
			Column = null;
			Width = 0;
		}
	}
}
