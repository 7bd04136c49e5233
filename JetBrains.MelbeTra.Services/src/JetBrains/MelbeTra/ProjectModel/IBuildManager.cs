/*
 * Builds a solution or cancels the running build. It raises events as a project build begins and
 * when it is done, with whether it succeeded.
 */
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IBuildManager : IShellComponent
	{
		void CancelCurrentBuild();
		void BuildSolution(ISolution solution);

		event ProjectBuildBeginEventHandler ProjectBuildBegin;
		event ProjectBuildDoneEventHandler ProjectBuildDone;
	}
}
