using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
	/// <summary>
	/// Provides access to lookup window.
	/// </summary>
	public interface ILookupWindowManager
	{
		/// <summary>
		/// Gets current lookup window, or null, if there is no open one
		/// </summary>
		ILookupWindow CurrentLookupWindow { get; }

		/// <summary>
		/// Creates lookup window control.
		/// </summary>
		/// <param name="textRange">A text range to considred for fast preview (typically an identification being 
		/// preprocessed at the current editor state).</param>
		ILookupWindow CreateLookup(IEditor editor, TextRange textRange, IList lookupItems);

		/// <summary>
		/// Hides the lookup window, if any.
		/// </summary>
		/// <returns>True, if lookup window was opened and closed, false, if there was no open window.</returns>
		bool HideLookup();

		/// <summary>
		/// Called around showing a window so that the matching events are raised.
		/// </summary>
		void NotifyBeforeWindowShown(ILookupWindow window);
		void NotifyAfterWindowShown(ILookupWindow window);
		event System.EventHandler LookupWindowShown;
		event System.EventHandler BeforeLookupWindowShown;

		/// <summary>
		/// True while a lookup window is visible.
		/// </summary>
		bool IsWindowShowing { get; }
	}
}
