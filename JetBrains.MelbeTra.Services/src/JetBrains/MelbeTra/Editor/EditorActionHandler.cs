namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Runs an editor action against the given editor.
	/// </summary>
	public delegate void EditorActionHandler(IEditor editor);

	/// <summary>
	/// Any action performed in the editor window.
	/// </summary>
	public enum EditorActions : short
	{
		/// <summary>
		/// UNKNOWN covers every action not listed here.
		/// </summary>
		BACKSPACE, BACKTAB, CARET_DOWN, CARET_LEFT, CARET_RIGHT, CARET_UP, CUT, COPY, DELETE, ENTER, 
		ESCAPE, LINE_START, LINE_END, PASTE, PAGE_DOWN, PAGE_UP, TAB, UNKNOWN,
		// The number of actions above, which sizes the handler tables
		Count
	}
}
