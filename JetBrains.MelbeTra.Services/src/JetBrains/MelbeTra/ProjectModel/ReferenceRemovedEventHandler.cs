/*
 * Callback told of a reference removed from a project.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ReferenceRemovedEventHandler(IProject referenceHolder, IModuleReference reference);
}
