/*
 * Callback told of an editor that has been opened.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
	public delegate void EditorOpenedEventHandler(IEditor editor);
}
