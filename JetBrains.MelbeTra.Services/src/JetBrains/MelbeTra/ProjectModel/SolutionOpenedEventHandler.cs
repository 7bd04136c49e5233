/*
 * Callback told of an opened solution, given its solution visitor.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void SolutionOpenedEventHandler(ISolution solution, ISolutionVisitor solutionVisitor);
}
