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

		event SelectionChangedEventHandler SelectionChanged;
	}
}
