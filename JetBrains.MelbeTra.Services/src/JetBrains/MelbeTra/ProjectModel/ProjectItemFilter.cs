/*
 * Predicate that accepts or rejects a project item, as GetFilteredSubItems takes.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate bool ProjectItemFilter(IProjectItem item);
}
