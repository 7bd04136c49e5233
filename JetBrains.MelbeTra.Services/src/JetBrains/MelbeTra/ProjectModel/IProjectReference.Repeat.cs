/*
 * A module reference that points to another project.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IProjectReference : IModuleReference
	{
		IProject Project { get; }
	}
}
