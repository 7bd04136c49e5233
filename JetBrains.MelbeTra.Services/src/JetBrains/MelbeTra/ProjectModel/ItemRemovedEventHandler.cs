/*
 * Callback told of a project item that was removed.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ItemRemovedEventHandler(IProjectItem prjItem);
}
