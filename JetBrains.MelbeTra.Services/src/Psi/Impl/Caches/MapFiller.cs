/*
 * Walks a project tree and fills a Map. Each project with a location is registered by that
 * location and in its own element table. Each item that SymbolCache.ProcessItem accepts is filed
 * under its owning project by location.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class MapFiller : RecursiveProjectVisitor
  {
    public MapFiller(Map locationToElementData)
    {
      myDataMap = locationToElementData;
    }

    public override void VisitProjectItem(IProjectItem projectItem)
    {
      if (SymbolCache.ProcessItem(projectItem))
        myDataMap.Add(((IProjectElement) projectItem).GetProject(), projectItem.Location, projectItem);
      base.VisitProjectItem(projectItem);
    }

    public override void VisitProject(IProject project)
    {
      string location = project.Location;
      if (location != null)
      {
        myDataMap.Add(project.Location, project);
        myDataMap.Add(project, project.Location, project);
      }
      base.VisitProject(project);
    }

    private readonly Map myDataMap;
  }
}
