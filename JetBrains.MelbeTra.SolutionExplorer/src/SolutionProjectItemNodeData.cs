/*
 * Node data for an item that belongs directly to the solution rather than to a project. It is
 * always a leaf, never starts expanded, and the solution comparer sorts it ahead of project nodes.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class SolutionProjectItemNodeData : ProjectItemNodeData
  {
    public SolutionProjectItemNodeData(TreeNodeData parent, IProjectItem projectItem) :
      base(parent, projectItem)
    {
    }

    public override bool CanHaveChildren
    {
      get { return false; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }
  }
}
