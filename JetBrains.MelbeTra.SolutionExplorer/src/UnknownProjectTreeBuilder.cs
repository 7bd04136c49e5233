/*
 * Builder that wraps the project in an UnknownProjectNodeData under the given parent, without
 * inspecting the project.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.SolutionExplorer
{
	/// <summary>
	/// Simple project structure builder
	/// </summary>
  public class UnknownProjectTreeBuilder : IProjectTreeBuilder
  {
    public TreeNodeData GetProjectNodeData(TreeNodeData parent, IProject project)
    {
      return new UnknownProjectNodeData(parent, project);
    }
  }
}
