/*
 * Callback for a project reached during a visit, given the processing context.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ProjectVisitedHandler(IProject project, ProcessingContext ppc);
}
