/*
 * Callback told of a renamed project and its old name.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectRenamedEventHandler(IProject prj, string oldName);
}
