using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace IDE.Actions
{
  /// <summary>
  /// The switch of the solution's persistent caches (the internal command "Toggle persistence on/off"). On, the
  /// caches are read from and stored into the folder chosen (PersistenceUtil's custom place, a folder of the
  /// solution's own in it) when a solution opens, and stored there at once; off, none are read or stored
  /// (PsiConfiguration.PersistCaches). Like the place of the caches, the switch holds for every solution.
  /// </summary>
  public class PersistenceFlagActionHandler
  {
    private PersistenceFlagActionHandler()
    {
    }

    public static bool SolutionPersistenceEnabled(ISolution solution)
    {
      return PsiConfiguration.Instance.PersistCaches;
    }

    /// <summary>
    /// Where the solution's caches are kept now.
    /// </summary>
    public static string GetStartDirectory(ISolution solution)
    {
      return PersistenceUtil.GetSolutionCachesDirectory(solution);
    }

    /// <summary>
    /// A folder turns persistence on, with the caches there; null turns it off.
    /// </summary>
    public static void SwitchPersistence(ISolution solution, string path)
    {
      PsiConfiguration.Instance.PersistCaches = path != null;
      if (path == null)
        return;
      PersistenceUtil.SetSolutionCachesLocation(solution, PersistenceUtil.SolutionCachesLocation.CUSTOM, path);
      PersistenceUtil.StorePersistentData(solution, NullProgressIndicator.INSTANCE);
    }
  }
}
