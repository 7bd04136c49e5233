/*
 * Parameterless callback that the solution visitor raises before and after a solution is visited.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void SolutionVisitedHandler();
}
