using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Manages opened and unopened documents for MelbeTra Shell. There may be one editor per document 
	/// and zero or more documents per editor.
	/// </summary>
	public interface IDocumentManager : IShellComponent
	{
		/// <summary>
		/// Gets a document for the given project item. If there is no document with such a location, it
		/// will be created.
		/// </summary>
		/// <param name="projectItem">projectItem for which we need a document instance</param>
		IDocument GetDocument(IProjectItem projectItem);

		/// <summary>
		/// Occurs when document gets modified
		/// </summary>
		event DocumentChangedEventHandler BeforeDocumentChanged;
		/// <summary>
		/// Raised after a document has changed; BeforeDocumentChanged is raised ahead of it.
		/// </summary>
		event DocumentChangedEventHandler DocumentChanged;
		/// <summary>
		/// Delivers change events that were queued for this listener and not yet delivered.
		/// </summary>
		void DispatchPendingDocumentChangedEvents(System.Delegate listener);

		/// <summary>
		/// Makes sure that this document is writable
		/// </summary>
		/// <params name="documents">Document to write to</params>
		/// <returns>
		/// A value indicating whether or not the request is granted. If not, the value indicates the reason.
		/// </returns>
		EnsureWritableResult EnsureWritable(IDocument document);
		/// <summary>
		/// Makes sure that this document is writable
		/// </summary>
		/// <params name="documents">Documents to write to</params>
		/// <returns>
		/// A value indicating whether or not the request is granted. If not, the value indicates the reason.
		/// </returns>
		EnsureWritableResult EnsureWritable(IDocument[] documents);
	}

	/// <summary>
	/// SUCCESS means the documents can be written; FAILURE means access was refused;
	/// CHANGES_DETECTED means the files changed on disk while access was obtained, so cached text
	/// may be stale.
	/// </summary>
	public enum EnsureWritableResult
	{
		SUCCESS, FAILURE, CHANGES_DETECTED,
		// The names the add-in's actions use (a check-out is what changes the files on disk)
		OK = SUCCESS, FAILED = FAILURE, FAIL = FAILURE, CHECK_OUT = CHANGES_DETECTED, CHECKED_OUT = CHANGES_DETECTED
	}
}
