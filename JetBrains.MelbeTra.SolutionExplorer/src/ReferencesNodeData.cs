/*
 * Node labelled "References" for one project. Each read of its children builds one
 * ModuleReferenceNodeData for every module reference the project reports. It can expand only when
 * the project has at least one reference, and two such nodes are equal when their projects are
 * equal.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class ReferencesNodeData : TreeNodeData
  {
    private readonly IProject myProject;
    public IProject Project
    {
      get { return myProject; }
    }

    public ReferencesNodeData(TreeNodeData parent, IProject project)
      : base(parent)
    {
      myProject = project;
    }

    public override string Name
    {
      get { return "References"; }
    }

    public override ICollection Children
    {
      get
      {
        ArrayList children = new ArrayList();
        foreach (IModuleReference reference in myProject.GetModuleReferences())
          children.Add(new ModuleReferenceNodeData(this, reference));
        return children;
      }
    }

    public override bool CanHaveChildren
    {
      // Asks the project for its reference list on every call rather than caching a count.
      get { return myProject.GetModuleReferences().Count > 0; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }

    public override bool Equals(object obj)
    {
      if (!(obj is ReferencesNodeData))
        return false;

      return myProject.Equals(((ReferencesNodeData) obj).myProject);
    }

    public override int GetHashCode()
    {
      return myProject.GetHashCode();
    }
  }
}
