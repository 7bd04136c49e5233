/*
 * Callback run when a project's build is done, with whether it succeeded.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectBuildDoneEventHandler(IProject project, bool buildSucceeded);
}
