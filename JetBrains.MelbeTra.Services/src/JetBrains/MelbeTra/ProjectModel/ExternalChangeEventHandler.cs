/*
 * Callback told which project model element changed from outside.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void ExternalChangeEventHandler(IProjectModelElement changedElement);
}
