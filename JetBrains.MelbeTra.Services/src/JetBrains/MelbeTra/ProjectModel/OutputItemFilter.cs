/*
 * Predicate that accepts or rejects a build output item.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate bool OutputItemFilter(IOutputItem outputItem);
}
