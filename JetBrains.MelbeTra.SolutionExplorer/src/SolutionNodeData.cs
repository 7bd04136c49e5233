/*
 * The root node data of the solution tree, labelled with the solution's name in quotes. Its
 * children are the items of the solution project first, then one node for each other top-level
 * project, built by the tree builder chosen for that project's language. The nested comparer sorts
 * solution-level items ahead of everything else and otherwise falls back to the base ordering. The
 * root starts expanded.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class SolutionNodeData : ProjectElementNodeData
  {
    public ISolution Solution
    {
      get
      {
        return (ISolution) ModelElement;
      }
    }

    /// <summary>
    /// The root has no parent node, and the solution itself is the model element that Solution
    /// casts back.
    /// </summary>
    public SolutionNodeData(ISolution solution) : base(null, solution)
    {
    }

    public override string Name
    {
      get
      {
        return "Solution '" + Solution.Name + "'";
      }
    }

    /// <summary>
    /// A single comparer, which holds no state, serves every solution node.
    /// </summary>
    private static SolutionComparer Comparer = new SolutionComparer();

    private class SolutionComparer : BaseNodeDataComparer
    {
      /// <summary>
      /// Ranks SolutionProjectItemNodeData before every other node type, and two nodes of the same
      /// kind fall through to the base comparison. For example, a solution item compared with a
      /// project node returns -1, and the reverse order returns 1.
      /// </summary>
      public override int Compare(object x, object y)
      {
        SolutionProjectItemNodeData solx = x as SolutionProjectItemNodeData;
        SolutionProjectItemNodeData soly = y as SolutionProjectItemNodeData;

        if (solx != null && soly == null)
        {
          return -1;
        }
        if (solx == null && soly != null)
        {
          return 1;
        }

        return base.Compare(x, y);
      }
    }

    public override ICollection Children
    {
      get
      {
        ArrayList children = new ArrayList();

        IProject solutionProject = Solution.SolutionProject;
        if (solutionProject != null)
        {
          foreach (IProjectItem projectItem in solutionProject.GetSubItems())
          {
            children.Add(new SolutionProjectItemNodeData(this, projectItem));
          }
        }

        foreach (IProject project in Solution.GetTopLevelProjects())
        {
	        // Skips the solution project, because its items were already added above as separate
	        // children.
	        if (project!=Solution.SolutionProject)
        	{
            IProjectTreeBuilder builder = ProjectTreeBuilder.Instance.GetProjectTreeBuilder(project.LanguageType);
            children.Add(builder.GetProjectNodeData(this, project));
        	}
        }
        return children;
      }
    }

    public override bool CanHaveChildren
    {
      get
      {
        // Depends only on how many top-level projects there are, not on how many items the
        // solution project holds.
        return Solution.GetTopLevelProjects().Length > 0;
      }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    public override IComparer ChildrenComparer
    {
      get { return Comparer;  }
    }
  }
}
