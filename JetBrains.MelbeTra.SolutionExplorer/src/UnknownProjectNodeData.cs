/*
 * Node data for a project shown as having an unknown language. It is a leaf that never starts
 * expanded, and a project named Core is labelled "Core (Unknown language)".
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class UnknownProjectNodeData : ProjectItemNodeData
  {
    public IProject Project
    {
      get
      {
        return (IProject) ModelElement;
      }
    }

    public UnknownProjectNodeData(TreeNodeData parent, IProject project) : base(parent, project)
    {
    }

    public override string Name
    {
      get
      {
        return Project.Name + " (Unknown language)";
      }
    }

    public override bool CanHaveChildren
    {
      get
      {
        return false;
      }
    }

    public override bool InitiallyExpanded
    {
      get
      {
        return false;
      }
    }    
    
  }
}
