/*
 * Event data holding one native window handle, set once in the constructor.
 */
using System;

namespace JetBrains.MelbeTra.UI
{
	public class WindowEventArgs : EventArgs
	{
		private IntPtr myHandle;

		public WindowEventArgs(IntPtr myHandle)
		{
			this.myHandle = myHandle;
		}

		public IntPtr Handle
		{
			get {return myHandle;}
		}
	}
}
