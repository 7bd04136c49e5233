/*
 * Callback told of a renamed project item and its old name.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ItemRenamedEventHandler(IProjectItem prjItem, string oldName);
}
