/*
 * Hooks an add-on implements to adjust tree nodes: one for project model elements, one for a
 * project's references node, and one for file-system paths outside the project model.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.SolutionExplorer
{
	public interface ISolutionExplorerAddOn
	{
		void UpdateProjectModelElementNode(IPresentableTreeNode node, IProjectModelElement element);
		void UpdateProjectReferencesNode(IAbstractTreeNode node, IProject project);
		void UpdateNonProjectNode(IAbstractTreeNode node, FileSystemPath path);
	}
}
