using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Defines the editor closed event handler.
	/// </summary>
	public delegate void EditorClosingEventHandler(IEditor editor);
}
