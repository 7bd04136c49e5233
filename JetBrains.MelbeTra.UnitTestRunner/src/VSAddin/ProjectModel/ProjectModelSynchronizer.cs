using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;

namespace JetBrains.VSAddin.ProjectModel
{
  /// <summary>
  /// Maps the solution's project items to the host's: the hierarchy of the host's project that holds
  /// an item's file, and the item's id in it. One per solution, kept in its user data.
  /// </summary>
  public class ProjectModelSynchronizer
  {
    private static readonly Key ourKey = new Key("ProjectModelSynchronizer");

    public static ProjectModelSynchronizer GetInstance(ISolution solution)
    {
      ProjectModelSynchronizer synchronizer = (ProjectModelSynchronizer) solution.GetData(ourKey);
      if (synchronizer == null)
      {
        synchronizer = new ProjectModelSynchronizer();
        solution.PutData(ourKey, synchronizer);
      }
      return synchronizer;
    }

    /// <summary>
    /// Null and 0 when no project of the host's solution holds the item's file.
    /// </summary>
    public void GetHierarchyAndItemIDByProjectItem(IProjectItem projectItem, out IVsHierarchy hierarchy, out uint itemId)
    {
      hierarchy = null;
      itemId = 0;
      IVsSolution vsSolution = VSConnectivity.GetService(typeof (SVsSolution)) as IVsSolution;
      if (vsSolution == null)
        return;
      System.Guid none = System.Guid.Empty;
      IEnumHierarchies hierarchies;
      if (vsSolution.GetProjectEnum((uint) __VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref none, out hierarchies) != VSConstants.S_OK)
        return;
      IVsHierarchy[] next = new IVsHierarchy[1];
      uint fetched;
      while (hierarchies.Next(1, next, out fetched) == VSConstants.S_OK && fetched == 1)
      {
        uint id;
        if (next[0].ParseCanonicalName(projectItem.Location, out id) == VSConstants.S_OK)
        {
          hierarchy = next[0];
          itemId = id;
          return;
        }
      }
    }
  }
}
