/*
 * Callback run when a project's build begins.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectBuildBeginEventHandler(IProject project);
}
