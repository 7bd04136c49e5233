/*
 * A node for a project item. It takes its name from the item and looks up the item's
 * version-control status through the solution's VcsManager on every read.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Vcs.SCI;
namespace JetBrains.MelbeTra.SolutionExplorer
{
	public abstract class ProjectItemNodeData : ProjectElementNodeData
	{
		public ProjectItemNodeData(TreeNodeData parent, IProjectItem projectItem)
			: base(parent, projectItem)
		{
		}

		public override string Name
		{
			get
			{
				return ((IProjectItem)ModelElement).Name;
			}
		}

		public override VcsItemStatus VcsStatus
		{
			get
			{
				IProjectItem projectItem = (IProjectItem) ModelElement;
				// The provider is looked up again on each read rather than kept, so the result
				// follows the item's current provider.
				IVcsProvider provider = VcsManager.GetInstance(ModelElement.GetSolution()).GetProvider(projectItem);
				return provider.ProjectItemProvider.GetStatus(projectItem);
			}
		}
	}
}
