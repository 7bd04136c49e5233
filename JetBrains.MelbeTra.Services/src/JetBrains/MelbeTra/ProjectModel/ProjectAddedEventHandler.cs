/*
 * Callback told of an added project, given a solution visitor.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectAddedEventHandler(IProject prj, ISolutionVisitor projectVisitor);
}
