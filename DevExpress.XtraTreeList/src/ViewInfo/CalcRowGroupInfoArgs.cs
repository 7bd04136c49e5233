/*
 * Acts as a running cursor for laying out consecutive rows: it counts rows, alternates an even
 * flag, and shifts or grows a bounds rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Handler;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Data;
using System.Windows.Forms;

namespace DevExpress.XtraTreeList.ViewInfo {
	public class CalcRowGroupInfoArgs {
		int index;
		bool even;
		Rectangle bounds;
		public CalcRowGroupInfoArgs(Rectangle bounds) {
			this.index = 0;
			this.even = false;
			this.bounds = bounds;
		}
		/// <summary>
		/// Index and Even advance together. Starting from 0 and false, one call gives 1 and true,
		/// and a second call gives 2 and false.
		/// </summary>
		public void IncIndex() { Index ++; Even = !Even; }
		/// <summary>
		/// Rectangle is a struct and Bounds returns a copy, so these methods are the only way to
		/// move or resize the stored rectangle.
		/// </summary>
		public void VertOffsetBounds(int offset) { bounds.Y += offset; }
		public void InflateBoundsHeight(int dy) { bounds.Height += dy; }
		public int Index { get { return index; } set { index = value; } }
		public bool Even { get { return even; } set { even = value; } }
		public Rectangle Bounds { get { return bounds; } }
	}
}
