/*
 * Callback told of a project item that was added.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ItemAddedEventHandler(IProjectItem prjItem);
}
