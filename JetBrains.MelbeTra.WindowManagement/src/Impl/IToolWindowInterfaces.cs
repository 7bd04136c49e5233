using System;
using JetBrains.MelbeTra.Util;
using System.Drawing;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	public delegate void HiddenChangedHandler(IToolWindow toolWindow);
	
	public interface IToolWindow
	{
		/// <summary>
		/// The comments on Button and ToolImage mean implementations must not return null, since
		/// callers cast the result.
		/// </summary>
		bool IsFake { get; set; }
		/**
		 * Implemenation need not return null - some classes are retrieved by casting. 
		 */
		IToolWindowButton Button { get; }

		/// <summary>
		/// The holder shows, hides and removes this window; its back reference may be null.
		/// </summary>
		IToolWindowHolder Holder { get; }

		bool Hidden { get; set; }
		event HiddenChangedHandler HiddenChanged;

		string ToolName { get; }

		/**
		 * Implemenation need not return null - some classes are retrieved by casting.
		 */
		Image ToolImage { get; }

		string ToolTitle { get; }
		/// <summary>
		/// Raised when ToolTitle changes, despite the spelling of the event name.
		/// </summary>
		event EventHandler ToolTileChanged;
	}

	public interface IToolWindowHolder 
	{
		/// <summary>
		/// The reference to the object owning this one. Could be null.
		/// </summary>
		IToolWindow ToolWindow { get; }

		void ShowWindow();
		void HideWindow();
		void RemoveWindow();
	}
}
