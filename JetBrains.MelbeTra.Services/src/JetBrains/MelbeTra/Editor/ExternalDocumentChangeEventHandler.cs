using JetBrains.MelbeTra.Editor.RangeMarkers;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Event handler for non-document-apis modifications to IDocument
	/// </summary>
	public delegate void ExternalDocumentChangeEventHandler(IDocument document);
}
