/*
 * Reads and writes the global settings that say where system-wide and per-solution caches live,
 * and starts loading, storing or invalidating a solution's persistent data. Each location is kept
 * as two settings: an integer enum value and a directory string. An unset integer, read as -1,
 * means the default. The setters resolve the directory for non-custom choices before saving it,
 * and the system getter returns that stored string as is. The solution getter recomputes the
 * directory for the solution-folder and same-as-system choices. Each persistence call wraps the
 * solution in a new SolutionPersistenceHandler.
 */
#region uses

using System;
using System.IO;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

#endregion

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class PersistenceUtil
  {
    private PersistenceUtil()
    {
    }

    #region Public API
    public class RestoringInvalidCachesException : Exception
    {
      public RestoringInvalidCachesException(string details, Exception inner) : base (details, inner)
      {}

      public RestoringInvalidCachesException(string details) : base(details)
      {}
    }

    /// <summary>
    /// Settings store the integer value, so LOCAL_USER_SETTINGS is 0, MELBETRA_INSTALLATION_FOLDER
    /// is 1 and CUSTOM is 2. Reordering the members would change what saved settings mean, and the
    /// aliases read back the same.
    /// </summary>
    public enum SystemCachesLocation
    {
      LOCAL_USER_SETTINGS,
      MELBETRA_INSTALLATION_FOLDER,
      CUSTOM,
      // The names the add-in's options page uses for the same places
      UserHome = LOCAL_USER_SETTINGS,
      ProductHome = MELBETRA_INSTALLATION_FOLDER,
      Custom = CUSTOM
    }

    public static PersistenceUtil.SystemCachesLocation GetSystemCachesLocation()
    {
      // -1 means the setting was never written; any other stored integer is cast to the enum as
      // is.
      int locationValue = GlobalSettingsProvider.Instance.GetInteger(SYSTEM_CACHES_LOCATION, -1);
      if (locationValue == -1)
        return SystemCachesLocation.LOCAL_USER_SETTINGS;

      return (SystemCachesLocation) locationValue;
    }

    public static string GetSystemCachesDirectory()
    {
      // When unset, the user-settings path is computed rather than read. Once any location has
      // been saved, the stored directory string is returned whatever that location is.
      int locationValue = GlobalSettingsProvider.Instance.GetInteger(SYSTEM_CACHES_LOCATION, -1);
      if (locationValue == -1)
        return LocalUserSettingsPath();
      
      return GlobalSettingsProvider.Instance.GetString(SYSTEM_CACHES_DIRECTORY);
    }

    public static void SetSystemCachesLocation(SystemCachesLocation location, string directory)
    {
      // The location is written before the directory is resolved. For LOCAL_USER_SETTINGS and
      // MELBETRA_INSTALLATION_FOLDER the passed directory is replaced; for CUSTOM or any other
      // value it is stored as given.
      GlobalSettingsProvider.Instance.SetInteger(SYSTEM_CACHES_LOCATION, (int)location);
      switch (location)
      {
        case SystemCachesLocation.LOCAL_USER_SETTINGS:
          directory = LocalUserSettingsPath();
          break;
        case SystemCachesLocation.MELBETRA_INSTALLATION_FOLDER:
          directory = MelbeTraInstallationPath();
          break;
        case SystemCachesLocation.CUSTOM:
          break;
        default:
          break;
      }

      GlobalSettingsProvider.Instance.SetString(SYSTEM_CACHES_DIRECTORY, directory);
    }

    static string LocalUserSettingsPath()
    {
      // Example: a global settings file C:\Settings\global.xml gives C:\Settings\caches\, with the
      // trailing separator coming from CACHES.
      return Path.Combine(Path.GetDirectoryName(GlobalSettingsProvider.GlobalSettingsPath), CACHES);
    }

    static string MelbeTraInstallationPath()
    {
      // The same caches\ subfolder, placed under the install path instead.
      return Path.Combine(PathUtil.InstallPath, CACHES);
    }

    /// <summary>
    /// Also stored as integers: SOLUTION_FOLDER is 0, SAME_AS_SYSTEM is 1 and CUSTOM is 2, and the
    /// aliases share those values.
    /// </summary>
    public enum SolutionCachesLocation
    {
      SOLUTION_FOLDER,
      SAME_AS_SYSTEM,
      CUSTOM,
      // The names the add-in's options page uses for the same places
      InSolutionFolder = SOLUTION_FOLDER,
      SameAsSystemCaches = SAME_AS_SYSTEM,
      Custom = CUSTOM
    }

    public static PersistenceUtil.SolutionCachesLocation GetSolutionCachesLocation(ISolution solution)
    {
      // The location is one global setting shared by every solution, and it defaults to
      // SOLUTION_FOLDER when unset.
      int locationValue = GlobalSettingsProvider.Instance.GetInteger(SOLUTION_CACHES_LOCATION, -1);
      if (locationValue == -1)
        return SolutionCachesLocation.SOLUTION_FOLDER;

      return (SolutionCachesLocation)locationValue;
    }

    public static string GetSolutionCachesDirectory(ISolution solution)
    {
      int locationValue = GlobalSettingsProvider.Instance.GetInteger(SOLUTION_CACHES_LOCATION, -1);
      string solutionCachesDirectory = GlobalSettingsProvider.Instance.GetString(SOLUTION_CACHES_DIRECTORY);

      // Unset and SOLUTION_FOLDER give the folder of the solution file, or C:\ when there is no
      // solution. SAME_AS_SYSTEM follows the current system-cache directory on each call. CUSTOM
      // and unknown values return the stored string.
      switch (locationValue)
      {
        case -1:
        case (int)SolutionCachesLocation.SOLUTION_FOLDER:
          return (solution == null) ? "C:\\" : SolutionFolderPath(solution);
        case (int)SolutionCachesLocation.SAME_AS_SYSTEM:
          return GetSystemCachesDirectory();
        case (int)SolutionCachesLocation.CUSTOM:
        default:
          return solutionCachesDirectory;
      }
    }

    public static void SetSolutionCachesLocation(ISolution solution, SolutionCachesLocation location, string directory)
    {
      // Unlike SetSystemCachesLocation, the directory is resolved before either setting is
      // written. SAME_AS_SYSTEM stores a snapshot of the system directory taken now.
      // SOLUTION_FOLDER with a null solution keeps the passed directory.
      switch (location)
      {
        case SolutionCachesLocation.SAME_AS_SYSTEM:
          directory = GetSystemCachesDirectory();
          break;
        case SolutionCachesLocation.SOLUTION_FOLDER:
          if (solution != null)
            directory = SolutionFolderPath(solution);
          break;
        case SolutionCachesLocation.CUSTOM:
          break;
        default:
          break;
      }

      GlobalSettingsProvider.Instance.SetInteger(SOLUTION_CACHES_LOCATION, (int)location);
      GlobalSettingsProvider.Instance.SetString(SOLUTION_CACHES_DIRECTORY, directory);
    }

    static string SolutionFolderPath(ISolution solution)
    {
      // Example: a solution file D:\Work\App.sln gives D:\Work.
      return Path.GetDirectoryName(solution.SolutionFilePath);
    }

    public static void LoadPersistentData(ISolution solutionBase, IProgressIndicator pi)
    {
      // The cast requires a SolutionBase, and any other ISolution throws InvalidCastException. A
      // fresh handler is built per call, so no handler state carries between load, store and
      // invalidate.
      new SolutionPersistenceHandler((SolutionBase)solutionBase).LoadPersistentData(pi);
    }

    public static void InvalidatePersistentData(ISolution solutionBase)
    {
      new SolutionPersistenceHandler((SolutionBase)solutionBase).InvalidatePersistentData();
    }

    public static void StorePersistentData(ISolution solutionBase, IProgressIndicator pi)
    {
      new SolutionPersistenceHandler((SolutionBase)solutionBase).StorePersistentData(pi);
    }
    #endregion

    #region Instance members
    /// <summary>
    /// Keys into the global settings. CACHES ends in a backslash, so paths combined with it end in
    /// a separator.
    /// </summary>
    const string SYSTEM_CACHES_LOCATION = "PersistenceUtil.SystemCachesLocation";
    const string SYSTEM_CACHES_DIRECTORY = "PersistenceUtil.SystemCachesDirectory";
    const string CACHES = "caches\\";

    const string SOLUTION_CACHES_LOCATION = "PersistenceUtil.SolutionCachesLocation";
    const string SOLUTION_CACHES_DIRECTORY = "PersistenceUtil.SolutionCachesDirectory";

    #endregion

  }
}
