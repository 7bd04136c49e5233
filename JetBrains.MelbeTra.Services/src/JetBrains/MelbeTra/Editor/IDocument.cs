using System.IO;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Contains data model for a document in the text editor.
	/// </summary>
	public interface IDocument : IUserDataHolder
	{
		/// <summary>
		/// Inserts given text into the editor at given offset
		/// </summary>
		/// <param name="offset">Offset of the text after insertion</param>
		/// <param name="text">Inserted text</param>
		void InsertText(int offset, string text);

		/// <summary>
		/// Deletes the given range from document
		/// </summary>
		/// <param name="fromRange">Range to delete from</param>
		void DeleteText(TextRange fromRange);

		/// <summary>
		/// Replaces text at range with given new text
		/// </summary>
		/// <param name="atRange">Range to replace the text at</param>
		/// <param name="text">New value of the text</param>
		void ReplaceText(TextRange atRange, string text);

		/// <summary>
		/// BeforeDocumentChanged is raised ahead of a change, DocumentChanged after it has been
		/// applied.
		/// </summary>
		event DocumentChangedEventHandler DocumentChanged;
		event DocumentChangedEventHandler BeforeDocumentChanged;

		/// <summary>
		/// The underlying storage of the document text.
		/// </summary>
		IBuffer Buffer { get; }

		/// <summary>
		/// Returns the project item which is currently associated with
		/// this file, or null if there is none.
		/// </summary>
		IProjectItem ProjectItem { get; }

		/// <summary>
		/// Indicates whether there are unsaved modifications pending for the document
		/// </summary>
		bool Dirty { get; }

		/// <summary>
		/// Checks if this document is opened as read-only file
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Full text as a character array; GetText returns the same content as a string.
		/// </summary>
		char[] GetChars();
		string GetText();
		string GetText(TextRange fromRange);

		/// <summary>
		/// Gets the contents of the lineNumber-th line, with terminating chars
		/// </summary>
		/// <param name="lineNumber">0-origined line number we're interested in</param>
		string GetLine(int lineNumber);

		/// <summary>
		/// Line and column of an offset; GetOffsetByCoords turns them back into an offset.
		/// </summary>
		DocumentCoords GetCoordsByOffset(int offset);
		int GetOffsetByCoords(DocumentCoords coords);
		/// <summary>
		/// Line numbers start at 0, like those of GetLine.
		/// </summary>
		int GetLineStartOffset(int line);
		int GetLineEndOffset(int line);
		int GetLineCount();
		int GetTextLength();

		/// <summary>
		/// Delivers change events that were queued for this listener and not yet delivered.
		/// </summary>
		void DispatchPendingDocumentChangedEvents(System.Delegate listener);

		/// <summary>
		/// Creates a document range markers, which such a span will be automatically updated on all
		/// (even programmatically) changes to the document
		/// </summary>
		/// <param name="range">Range to create the marker at</param>
		/// <returns></returns>
		IRangeMarker CreateRangeMarker(TextRange range);

		/// <summary>
		/// Modification stamp, see java.io.File.LastModified
		/// </summary>
		long LastModificationStamp { get; }

		/// <summary>
		/// Runs the action once the current document change has completed.
		/// </summary>
		void ExecuteAfterDocumentChanged(Action action);

		/// <summary>
		/// Use this method if document was modified not by DocumentApis
		/// </summary>
		void NotifyExternalChange();

		/// <summary>
		/// Highlighters that belong to the document itself rather than to one editor.
		/// </summary>
		IHighlightModel HighlightModel { get; }

		/// <summary>
		/// Writes the document state to the stream for diagnostics.
		/// </summary>
		void Dump(StreamWriter to);
	}
}
