using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Reading and setting the selection in an editor.
	/// </summary>
	public interface ISelectionModel
	{
		TextRange GetSelection();
		void SelectText(TextRange selection);
		/// <summary>
		/// Selects the whole line that holds the caret.
		/// </summary>
		void SelectLineAtCaret();

		/// <summary>
		/// The text control's names of GetSelection and SelectText; an empty range is no selection.
		/// </summary>
		TextRange Range { get; }
		void SetRange(TextRange range);
		bool HasSelection { get; }

		event SelectionChangedEventHandler SelectionChanged;
	}
}
