/*
 * Callback run before a solution is closed.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void SolutionBeforeCloseEventHandler(ISolution solution);
}
