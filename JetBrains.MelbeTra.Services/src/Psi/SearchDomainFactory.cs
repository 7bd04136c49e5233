using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Builds the search domains the finders take: the solution (with or without the referenced
  /// libraries), a project, files, the subtree of a node, the libraries, and unions and
  /// intersections of domains.
  /// </summary>
  public sealed class SearchDomainFactory
  {
    private SearchDomainFactory()
    {
    }

    /// <summary>
    /// All the projects of the solution and, if asked, the libraries they reference.
    /// </summary>
    public static ISearchDomain CreateSearchDomain(ISolution solution, bool searchInLibraries)
    {
      ISearchDomain result = EmptySearchDomain.Instance;
      foreach (IProject project in solution.GetAllProjects())
        result = CreateUnionDomain(result, new ProjectDomain(project));
      if (searchInLibraries)
        result = CreateUnionDomain(result, CreateLibrariesDomain(solution));
      return result;
    }

    public static ISearchDomain CreateSearchDomain(IProject project)
    {
      return new ProjectDomain(project);
    }

    public static ISearchDomain CreateSearchDomain(IProjectItem projectItem)
    {
      return new ProjectItemDomain(projectItem);
    }

    public static ISearchDomain CreateSearchDomain(IProjectItem[] projectItems)
    {
      return new ProjectItemSetDomain(projectItems);
    }

    /// <summary>
    /// The node and what lies below it.
    /// </summary>
    public static ISearchDomain CreateSearchDomain(ITreeNode node)
    {
      return new LocalAccessibilityDomain(node);
    }

    /// <summary>
    /// The assemblies the projects of the solution reference.
    /// </summary>
    public static ISearchDomain CreateSearchDomain(IElement element)
    {
      return new LocalAccessibilityDomain(element.ToTreeNode());
    }

    public static ISearchDomain CreateLibrariesDomain(ISolution solution)
    {
      ArrayList libraries = new ArrayList();
      foreach (IProject project in solution.GetAllProjects())
        libraries.AddRange(project.GetAssemblyReferences());
      return new LibrarySetDomain(solution, (IAssemblyReference[]) libraries.ToArray(typeof (IAssemblyReference)));
    }

    public static ISearchDomain CreateIntersectionDomain(ISearchDomain first, ISearchDomain second)
    {
      return first.Intersect(second);
    }

    public static ISearchDomain CreateUnionDomain(ISearchDomain first, ISearchDomain second)
    {
      if (first is EmptySearchDomain)
        return second;
      if (second is EmptySearchDomain)
        return first;
      return first.Union(second);
    }
  }
}
