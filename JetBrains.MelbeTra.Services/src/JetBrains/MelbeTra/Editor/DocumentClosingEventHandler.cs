using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Defines the document before close event handler.
	/// </summary>
	public delegate void DocumentClosingEventHandler(IDocument doc);
}
