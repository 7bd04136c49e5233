/*
 * Wraps one inner control in a TabPage. Default layout is disabled, and the inner control is sized
 * to the client area on each size change.
 */
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Util;
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.TabControl.Old 
{
	public class TabPageX : TabPage
	{
		public TabPageX(Control innerControl)
		{
			myInnerControl = innerControl;
            base.Controls.Add(innerControl);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// Resizes the inner control to the full client area, because OnLayout is empty.
			if (myInnerControl != null)
				myInnerControl.SetBounds(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Height);
		}

		#region Disposable

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion
        
		private Control myInnerControl = null;
	}
}
