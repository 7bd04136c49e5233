/*
 * A single shared data constant keyed by the ISolutionExplorerContext type.
 */
using JetBrains.MelbeTra.ActionManagement;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public sealed class SolutionExplorerDataConstant
	{
		public static IDataConstant Instance = new DataConstant(typeof(ISolutionExplorerContext));
	}
}
