using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Defines the editor active event handler.
	/// </summary>
	public delegate void EditorActivatedEventHandler(IEditor editor);
}
