/*
 * Wraps another IInputEventHandler and forwards each key and mouse event to it only while the
 * Win32 focus window is exactly the handle given at construction. Otherwise the event is dropped.
 */
using System;
using System.Windows.Forms;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.UI
{
	public class FocusedInputEventHandler : IInputEventHandler
	{
		private IntPtr myHwnd;
		private IInputEventHandler myHandler;

		public FocusedInputEventHandler(IntPtr hwnd, IInputEventHandler handler)
		{
			myHwnd = hwnd;
			myHandler = handler;
		}

		public void KeyUp(object sender, KeyEventArgs args)
		{
			// GetFocus reports focus only within the calling thread's message queue, and the
			// comparison is exact, so focus on a child of myHwnd does not match.
			if (Win32Declarations.GetFocus() == myHwnd)
				myHandler.KeyUp(sender, args);
		}

		public void KeyDown(object sender, KeyEventArgs args)
		{
			if (Win32Declarations.GetFocus() == myHwnd)
				myHandler.KeyDown(sender, args);
		}

		public void MouseClicked(object sender, MouseEventArgs args)
		{
			if (Win32Declarations.GetFocus() == myHwnd)
				myHandler.MouseClicked(sender, args);
		}

		public void MouseMoved(object sender, MouseEventArgs args)
		{
			if (Win32Declarations.GetFocus() == myHwnd)
				myHandler.MouseMoved(sender, args);
		}

		public void MouseWheeled(object sender, MouseEventArgs args)
		{
			if (Win32Declarations.GetFocus() == myHwnd)
				myHandler.MouseWheeled(sender, args);
		}
	}
}
