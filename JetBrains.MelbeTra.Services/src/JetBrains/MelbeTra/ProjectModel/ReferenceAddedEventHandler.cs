/*
 * Callback told of a reference added to a project, given a progress indicator.
 */
using JetBrains.MelbeTra.Progress;

namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ReferenceAddedEventHandler(IProject referenceHolder, IModuleReference reference, IProgressIndicator pi);
}
