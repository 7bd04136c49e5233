/*
 * Callback told of a document that has been opened.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
	public delegate void DocumentOpenedEventHandler(IDocument doc);
}
