/*
 * Contract for building the tree node that represents a project under a given parent node; the
 * implementation decides which node type to create.
 */
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.SolutionExplorer
{
	/// <summary>
	/// ProjectTreeBuilder build project node
	/// </summary>
  public interface IProjectTreeBuilder
  {
    TreeNodeData GetProjectNodeData(TreeNodeData parent, JetBrains.MelbeTra.ProjectModel.IProject project);
  }
}
