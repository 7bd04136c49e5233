using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Manages editors over documents.
	/// </summary>
	public interface IEditorManager: IShellComponent
	{
		/// <summary>
		/// Returns the editor instance for the current file.
		/// </summary>
		/// <returns>Editor instance</returns>
		IEditor GetActiveEditor();

		/// <summary>
		/// Gets array of all currently opened editors.
		/// </summary>
		/// <returns>Array of all currently opened editors.</returns>
		IEditor[] GetAllEditors();

		/// <summary>
		/// Gets list of editors for this document
		/// </summary>
		IEditor[] GetEditors(IDocument document);

		/// <summary>
		/// Makes sure the specified file is opened and returns an editor for it;
		/// opens a new editor window if the editor is not already opened.
		/// </summary>
		/// <param name="fullFileName">The name of the file to open in the editor.</param>
		/// <returns>The editor window for this file. If the file has not yet
		/// been opened in text editor window, it will be opened and
		/// event corresponding handle will be called.</returns>
		IEditor OpenEditor(string fullFileName);

		/// <summary>
		/// Makes sure the specified document is opened and returns an editor for it;
		/// </summary>
		/// <param name="document">document to open in the editor.</param>
		/// <returns>The editor window for this file.</returns>
		IEditor OpenEditor(IDocument document);

		/// <summary>
		/// Closes the given editor window for some doc, call event handler if needed.
		/// </summary>
		void CloseEditor(IEditor editor);

		/// <summary>
		/// Checks if the given doc is opened in some editor window
		/// </summary>
		/// <param name="document">doc</param>
		/// <returns>True if the given doc is opened in some editor window</returns>
		bool IsOpenedInEditor(IDocument document);

        /// <summary>
        /// Shared editor settings.
        /// </summary>
        EditorSettings EditorSettings { get; }

		/// <summary>
		/// Occurs when <see cref="IEditor"/> gets opened.
		/// </summary>
		event EditorOpenedEventHandler EditorOpened;

		/// <summary>
		/// Occurs when <see cref="IEditor"/> gets closed.
		/// </summary>
		event EditorClosingEventHandler EditorClosing;

		/// <summary>
		/// Occurs when some <see cref="IEditor"/> gets activated.
		/// </summary>
		event EditorActivatedEventHandler EditorActivated;
		/// <summary>
		/// Raised when an editor loses focus.
		/// </summary>
		event EditorLostFocusEventHandler EditorLostFocus;

		/// <summary>
		/// Raised for key presses in any editor that is managed here.
		/// </summary>
		event KeyPressedEventHandler KeyPressed;
	}
}
