/*
 * A splitter used as a resize edge on one side, with its orientation taken from the drop side; it
 * is painted as a control-coloured bar with a single white line.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using JetBrains.UI.Interop;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	internal class ResizerControl : SplitterControl
	{
		private DropType myPosition;
		public ResizerControl(DropType position) : base(DropTypeUtil.IsDropHorizontal(position))
		{
			myPosition = position;
			this.SetStyle(ControlStyles.Selectable, false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			using (SolidBrush frameBrush = new SolidBrush(SystemColors.Control))
				g.FillRectangle(frameBrush, ClientRectangle);

			int fromX = 0;
			int toX = 0;
			int fromY = 0;
			int toY = 0;

			// The line goes on the edge opposite the named side: DROP_LEFT draws at the right edge
			// and DROP_TOP at the bottom. Any other value leaves all coordinates at zero.
			switch (myPosition)
			{
				case DropType.DROP_LEFT:
					fromX = toX = Width-1;
					fromY = 0;
					toY = Height-1;
					break;
				case DropType.DROP_RIGHT:
					fromX = toX = 0;
					fromY = 0;
					toY = Height-1;
					break;
				case DropType.DROP_TOP:
					fromY = toY = Height-1;
					fromX = 0;
					toX = Width-1;
					break;
				case DropType.DROP_BOTTOM:
					fromY = toY = 0;
					fromX = 0;
					toX = Width-1;
					break;
			}

			using (Pen pen = new Pen(Color.White))
				g.DrawLine(pen, fromX, fromY, toX, toY);
		}
	}
}
