/*
 * Callback told of a removed project, given a solution visitor.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectRemovedEventHandler(IProject prj, ISolutionVisitor projectVisitor);
}
