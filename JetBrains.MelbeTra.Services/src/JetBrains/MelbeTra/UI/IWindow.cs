using System;
using System.Drawing;
using JetBrains.MelbeTra.Actions;

namespace JetBrains.MelbeTra.UI
{
	/// <summary>
	/// A native window that can also answer data lookups.
	/// </summary>
	public interface IWindow : IDataProvider
	{
		IntPtr Handle
		{
			get;
		}

		Rectangle Bounds
		{
			get;
		}
	}
}
