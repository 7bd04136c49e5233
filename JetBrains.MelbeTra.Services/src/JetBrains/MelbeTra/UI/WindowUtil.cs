/*
 * Win32 and WinForms helpers for window ownership, form placement, message boxes that keep focus,
 * and showing without activation. WindowArea pairs an IWindow with a rectangle, and Empty is its
 * default, with no window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.UI
{
	public struct WindowArea
	{
		public static WindowArea Empty;

		private IWindow myWindow;
		private Rectangle myRectangle;

		public WindowArea(IWindow window, Rectangle rectangle)
		{
			myWindow = window;
			myRectangle = rectangle;
		}
	
		public IWindow Window 
		{
			get {return myWindow;}
		}
	
		public Rectangle Rectangle
		{
			get {return myRectangle;}
		}
	}
	
	public sealed class WindowUtil
	{
		private WindowUtil() {}

		#region Methods

		public static void SetParentWindow(IWindow window, IWindow parentWindow) 
		{
			// GWL_HWNDPARENT sets the owner window, not a child parent, so the window stays above
			// its owner without being clipped by it.
			Win32Declarations.SetWindowLong(window.Handle, Win32Constants.GWL_HWNDPARENT, parentWindow.Handle);
		}

		public static void SetFormScreenPosition(Form form, Point point)
		{
			Rectangle area = SystemInformation.WorkingArea;
			// Desktop coordinates are relative to the working area. With the area starting at
			// (0,40), screen point (200,300) becomes (200,260).
			form.SetDesktopLocation(point.X - area.X, point.Y - area.Y);
		}

		public static DialogResult ShowMessageBox(string text, string caption) {
			// The modal box takes focus, so focus is saved here and restored afterwards; all three
			// overloads do the same.
			IntPtr focusBefore = Win32Declarations.GetFocus();
			DialogResult res = MessageBox.Show(text, caption);
			Win32Declarations.SetFocus(focusBefore);
			return res;
		}
		public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons) {
			IntPtr focusBefore = Win32Declarations.GetFocus();
			DialogResult res = MessageBox.Show(text, caption, buttons);
			Win32Declarations.SetFocus(focusBefore);
			return res;
		}
		public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			IntPtr focusBefore = Win32Declarations.GetFocus();
			DialogResult res = MessageBox.Show(text, caption, buttons, icon);
			Win32Declarations.SetFocus(focusBefore);
			return res;
		}
		
		public static void ShowNoActivate(Control control)
		{
			// Reading Handle creates the control's window if needed, and SW_SHOWNOACTIVATE shows
			// it without activating it.
			Win32Declarations.ShowWindow(control.Handle, Win32Constants.SW_SHOWNOACTIVATE);
		}
				
		#endregion Methods
	}
}
