/*
 * Root node of the browser tree. It is unnamed and starts expanded. Its children are one node per
 * project, skipping the solution's own SolutionProject, followed by one node per assembly
 * reference that reports itself resolved, gathered from all projects. NodeComparer puts projects
 * before assemblies and orders the rest by displayed name.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class SolutionNodeData : ProjectModelElementNodeData
  {
    private ISolution Solution
    {
      get { return ((ISolution) ProjectModelElement); }
    }

    public SolutionNodeData(TypeTreeBuilder builder, ISolution solution)
      : base(builder, solution)
    {
    }

    public override RichText Name
    {
      get { return new RichText("", DefaultRichTextParameters); }
    }

    public override ICollection Children
    {
      get
      {
        var nodes = new ArrayList();
        var references = new HashSet();

        foreach (IProject project in Solution.GetAllProjects())
        {
          if (project == Solution.SolutionProject)
            continue;

          nodes.Add(new ProjectNodeData(Builder, project));

          foreach (IAssemblyReference assemblyReferenceToAdd in project.GetAssemblyReferences())
          {
            if (assemblyReferenceToAdd.IsResolved)
              references.Add(assemblyReferenceToAdd);
          }
        }

        foreach (IAssemblyReference reference in references)
        {
          // A reference marked resolved can still yield no assembly here. It then becomes a
          // childless UnresolvedAssemblyNodeData rather than being dropped.
          IAssembly assembly = reference.ResolveReferencedAssembly();
          if (assembly == null)
            nodes.Add(new UnresolvedAssemblyNodeData(Builder, reference));
          else
            nodes.Add(new AssemblyNodeData(Builder, Solution, assembly));
        }

        return nodes;
      }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    public override IComparer ChildrenComparer
    {
      get { return NodeComparer.Instance; }
    }

    private class NodeComparer : IComparer
    {
      public static NodeComparer Instance = new NodeComparer();
      /// <summary>
      /// Example: project "Zeta" against assembly "Alpha" gives -1, so the project sorts first. Two
      /// projects, two assemblies, or any pair involving an unresolved assembly fall through to
      /// comparing names.
      /// </summary>
      public int Compare(object x, object y)
      {
        if (x is ProjectNodeData && y is AssemblyNodeData)
          return -1;

        if (x is AssemblyNodeData && y is ProjectNodeData)
          return 1;

        return string.Compare(((TypeTreeNodeData) x).Name.Text, ((TypeTreeNodeData) y).Name.Text);
      }
    }
  }
}
