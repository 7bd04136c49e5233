/*
 * Base for custom-painted buttons that track hover and left-button press to report a visual State,
 * repainting whenever that state changes. The mouse handlers maintain two fields, and the State
 * getter combines them with Enabled.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using JetBrains.UI.Interop;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Controls
{
	public abstract class UIButtonBase : ControlWithDesiredSize
	{
		public enum EState { BUTTON_DISABLED, BUTTON_NORMAL, MOUSE_OVER, BUTTON_PUSHED }

		public UIButtonBase()
		{
			// User painting with double buffering, and not selectable, so clicking does not take
			// focus.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.UserMouse, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.StandardClick, true);
			this.SetStyle(ControlStyles.Selectable, false);
		}

		private bool myMouseOver = false;

		/// <summary>
		/// Zero means no button is held; otherwise it is the button that started the press.
		/// </summary>
		private MouseButtons myMouseButton = 0;

		/// <summary>
		/// Disabled takes precedence. While the pointer is over the control, State reads pushed if
		/// a press is active and mouse-over otherwise; pressing and then dragging off yields normal
		/// until the pointer returns.
		/// </summary>
		public EState State
		{
			get
			{
				if (!Enabled)
					return EState.BUTTON_DISABLED;

				if (myMouseOver)
					return myMouseButton == 0 ? EState.MOUSE_OVER : EState.BUTTON_PUSHED;

				return EState.BUTTON_NORMAL;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if (myMouseButton == 0 && e.Button == MouseButtons.Left)
			{
				myMouseOver = true;
				myMouseButton = e.Button;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			if (e.Button == myMouseButton)
			{
				myMouseOver = false;
				myMouseButton = 0;
				Invalidate();
			}
			else
				Capture = true;   
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			bool mouseOver = ClientRectangle.Contains(new Point(e.X, e.Y));
			if (mouseOver != myMouseOver)
			{
				myMouseOver = mouseOver;
				Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			myMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			myMouseOver = false;
			Invalidate();
		}
	}
}
