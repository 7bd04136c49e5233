/*
 * Event arguments for custom drawing during drag operations. Each pairs a Graphics surface with
 * the row or column layout info to draw.
 */
using System;
using DevExpress.XtraTreeList.ViewInfo;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList {
   
	internal class DrawDragNodeEventArgs : EventArgs {
		private Graphics graphics;
		private RowInfo rowInfo;
		/// <summary>
		/// Both values are stored as given and exposed read-only, without null checks.
		/// </summary>
		internal DrawDragNodeEventArgs(Graphics g, RowInfo ri) {
			graphics = g;
			rowInfo = ri;
		}
		internal Graphics Graphics { get { return graphics; } }
		internal RowInfo RowInfo { get { return rowInfo; } }
	}
	
	internal class DrawDragColumnEventArgs : EventArgs {
		private Graphics graphics;
		private ColumnInfo columnInfo;
		internal DrawDragColumnEventArgs(Graphics g, ColumnInfo ci) {
			graphics = g;
			columnInfo = ci;
		}
		internal Graphics Graphics { get { return graphics; } }
		internal ColumnInfo ColumnInfo { get { return columnInfo; } }
	}
}
