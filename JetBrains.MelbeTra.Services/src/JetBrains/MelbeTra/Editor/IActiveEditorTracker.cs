namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Interface that should be implemented by all objects that want to know 
	/// whether active editor has been changed.
	/// </summary>
	public interface IActiveEditorTracker
	{
		/// <summary>
		/// Handles editor change event.
		/// </summary>
		/// <param name="editor"></param>
		void OnEditorChanged(IEditor editor);
		/// <summary>
		/// Handles event caret position changed event.
		/// </summary>
		/// <param name="args"></param>
		void OnCaretMoved(CaretMovedEventArgs args);
		/// <summary>
		/// Handles editor document modified event. 
		/// </summary>
		/// <param name="args"></param>
		void OnDocumentModified(DocumentChangeEventArgs args);
		/// <summary>
		/// Handles editor window visible area modified event. 
		/// </summary>
		/// <param name="args"></param>
		void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args);
		/// <summary>
		/// Handles editor selection model changed event. 
		/// </summary>
		/// <param name="args"></param>
		void OnSelectionChanged(SelectionChangedEventArgs args);
	}
}
