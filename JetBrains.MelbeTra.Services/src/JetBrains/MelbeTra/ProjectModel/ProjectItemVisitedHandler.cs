/*
 * Callback for a project item reached during a visit, given the processing context.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectItemVisitedHandler(IProjectItem projectItem, ProcessingContext ppc);
}
