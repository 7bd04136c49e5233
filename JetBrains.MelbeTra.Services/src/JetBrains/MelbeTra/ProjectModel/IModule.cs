/*
 * A module, which can name its solution.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IModule
	{
		ISolution GetSolution();
	}
}
