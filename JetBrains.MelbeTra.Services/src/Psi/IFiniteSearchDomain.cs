/*
 * Search domain whose scope can be listed as an array of project items.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
	public interface IFiniteSearchDomain : ISearchDomain
	{
		IProjectItem[] GetProjectItems();
	}
}
