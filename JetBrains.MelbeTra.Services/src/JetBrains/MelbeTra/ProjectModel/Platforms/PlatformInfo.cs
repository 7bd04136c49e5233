using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Platforms
{
  /// <summary>
  /// A platform as found on this machine: the folders that hold its system assemblies.
  /// </summary>
  public class PlatformInfo
  {
    private readonly PlatformID myID;
    private readonly FileSystemPath[] mySystemAssemblyFolders;

    public PlatformInfo(PlatformID id, FileSystemPath[] systemAssemblyFolders)
    {
      myID = id;
      mySystemAssemblyFolders = systemAssemblyFolders;
    }

    /// <summary>
    /// Empty when the platform is not found here.
    /// </summary>
    public FileSystemPath[] GetSystemAssemblyFolders()
    {
      return mySystemAssemblyFolders;
    }
  }
}
