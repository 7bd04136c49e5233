/*
 * Callback told that a project's output has changed.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectOutputChangedHandler(IProject project);
}
