/*
 * Walks a solution's projects, project items and assembly references, descending only into the
 * parts that the search domain intersects, and turns each visited node into a Process call that
 * subclasses override. Each assembly reference is processed at most once per visitor instance, and
 * ProcessingIsFinished stops further descent.
 */
using System;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
  public abstract class SearchDomainVisitor : ProjectVisitor
  {
    protected ISearchDomain myDomain;
		/// <summary>
		/// Holds the assembly references already processed, so a reference reached through several
		/// projects is processed only once.
		/// </summary>
		private HashSet myVisitedAssemblies;
    public abstract bool ProcessingIsFinished
    {
      get;
    }

    public SearchDomainVisitor(ISearchDomain domain)
		{
      myDomain = domain;
		  myVisitedAssemblies = new HashSet();
		}

		public override void VisitAssemblyReference(IAssemblyReference library)
    {
      if (ProcessingIsFinished)
        return;
      if (myDomain.IntersectsWith(library)) {
        if (!myVisitedAssemblies.Contains(library)) {
          myVisitedAssemblies.Add(library);
          ProcessAssemblyReference(library);
        }
      }
    }

    public override void VisitProject(IProject project)
    {
    	if (ProcessingIsFinished)
        return;

      if (myDomain.IntersectsWith(project))
			{
				// A project is processed before its items, and its assembly references are visited
				// last.
				ProcessProject(project);
        foreach (IProjectItem projectItem in project.GetSubItems())
          VisitProjectItem(projectItem);

        {
          foreach (IAssemblyReference assembly in project.GetAssemblyReferences())
            VisitAssemblyReference(assembly);
        }
      }
    }

    public override void VisitProjectItem(IProjectItem projectItem)
    {
      if (ProcessingIsFinished)
        return;

      if (myDomain.IntersectsWith(projectItem))
			{
        ProcessProjectItem(projectItem);
				foreach (IProjectItem item in projectItem.GetSubItems())
					VisitProjectItem(item);
			}
    }

    public override void VisitSolution(ISolution solution)
    {
      // The domain and ProcessingIsFinished are not checked here; each VisitProject call checks
      // them.
      foreach (IProject project in solution.GetTopLevelProjects())
      {
        VisitProject(project);
      }
    }
    
    public virtual void ProcessAssemblyReference(IAssemblyReference reference){}
		public virtual void ProcessProject(IProject project) {}
    public virtual void ProcessProjectItem(IProjectItem projectItem){}
    /// <summary>
    /// This traversal never calls VisitElement; subclasses such as the search wrapper override it
    /// for tree nodes.
    /// </summary>
    public virtual void VisitElement(ITreeNode element){}
  }
}
