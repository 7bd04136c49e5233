using System;
using System.Drawing;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
	/// <summary>
	/// Lookup window 
	/// </summary>
	public interface ILookupWindow : IUserDataHolder
	{
		/// <summary>
		/// Currently selected item
		/// </summary>
		ILookupItem CurrentItem { get; }

		/// <summary>
		/// Bounds of the window
		/// </summary>
		Rectangle Bounds { get; }

		/// <summary>
		/// Raised with the item list before items are shown.
		/// </summary>
		event ItemsHandler BeforeItemsShow;

		/// <summary>
		/// Occurs when user changes current item
		/// </summary>
		event System.EventHandler CurrentItemChanged;

		/// <summary>
		/// Raised before the window closes.
		/// </summary>
		event System.EventHandler BeforeWindowClosed;

		/// <summary>
		/// Occurs when window has been scrolled, either by UI or code
		/// </summary>
		event System.EventHandler Scrolled;
		/// <summary>
		/// Raised after an item has been completed.
		/// </summary>
		event CompletionHandler ItemCompleted;

		/// <summary>
		/// Returns the hosting editor; if underlying lookup has been detached, 
		/// returns null
		/// </summary>
		IEditor HostEditor { get; }

		/// <summary>
		/// Visible bounds of the current item
		/// </summary>
		Rectangle CurrentItemBounds { get; }

		/// <summary>
		/// Ranks items by user preference.
		/// </summary>
		IPreferenceManager PreferenceManager { get; set; }

		/// <summary>
		/// Separates the window from its editor; HostEditor is null afterwards.
		/// </summary>
		void Detach();

		/// <summary>
		/// Is case handled as insensitive or not
		/// </summary>
		bool IsCaseSensitive { get; set; }
		/// <summary>
		/// Completes the current item; false means nothing was completed.
		/// </summary>
		bool Complete(string suffix, CompletionType completionType);
		bool ShowSignatures {get; set;}
		bool ShowParameterInfo {get; set;}
		/// <summary>
		/// Requires that items match the typed prefix.
		/// </summary>
		bool StrongPrefix {get; set;}

		/// <summary>
		/// Shows the lookup window with all items, and begins asynchronous update against the hosting document.
		/// </summary>
		void DoShow();
		bool LeftAlignTypes { get; set; }
		/// <summary>
		/// Inserts the prefix shared by all items.
		/// </summary>
		bool AutocompleteCommonPrefix { get; set; }
		/// <summary>
		/// The list is for choosing a value rather than for completing a name.
		/// </summary>
		bool IsChoiceList { get; set; }
		/// <summary>
		/// Completes the given item instead of the current one.
		/// </summary>
		void Complete(ILookupItem lookupItem, string suffix, CompletionType completionType);
	}
}
