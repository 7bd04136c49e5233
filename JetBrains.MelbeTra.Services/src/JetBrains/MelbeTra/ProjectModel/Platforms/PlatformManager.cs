using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Microsoft.Win32;

namespace JetBrains.MelbeTra.ProjectModel.Platforms
{
  /// <summary>
  /// Finds the system assembly folders of a platform. A setting names them: under the registry key
  /// HKEY_CURRENT_USER\Software\JetBrains\MelbeTra\Platforms, the value named after the platform
  /// and version (e.g. "Standard 2.0") lists folders separated by Path.PathSeparator. Without the
  /// setting, the Standard platform is the framework installed beside the running runtime: the
  /// folder named "v2.0" or "v2.0.*" next to the runtime's own folder.
  /// </summary>
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  [ShellComponentImplementation]
  public class PlatformManager : IShellComponent
  {
    private const string SETTINGS_KEY = @"Software\JetBrains\MelbeTra\Platforms";

    public static PlatformManager Instance
    {
      get { return (PlatformManager) Shell.Shell.Instance.GetComponent(typeof (PlatformManager)); }
    }

    public PlatformInfo GetPlatformInfo(string name, Version version)
    {
      PlatformID id = new PlatformID(name, version);
      string[] folders = GetFoldersFromSettings(id);
      if (folders == null)
        folders = GetInstalledFolders(id);

      ArrayList result = new ArrayList();
      foreach (string folder in folders)
      {
        if (folder.Length == 0)
          continue;
        // A named folder that is not there is reported and left out.
        if (!Directory.Exists(folder))
        {
          Console.Error.WriteLine("Platform {0} {1}: folder {2} does not exist", name, version, folder);
          continue;
        }
        result.Add(new FileSystemPath(folder));
      }
      return new PlatformInfo(id, (FileSystemPath[]) result.ToArray(typeof (FileSystemPath)));
    }

    private static string[] GetFoldersFromSettings(PlatformID id)
    {
      RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY);
      if (key == null)
        return null;
      using (key)
      {
        string folders = key.GetValue(id.Name + " " + id.Version) as string;
        return folders == null ? null : folders.Split(Path.PathSeparator);
      }
    }

    /// <summary>
    /// The framework folders of all versions sit side by side, e.g. v1.1.4322 and v2.0.50727 in
    /// %WINDIR%\Microsoft.NET\Framework.
    /// </summary>
    private static string[] GetInstalledFolders(PlatformID id)
    {
      string runtimeFolder = RuntimeEnvironment.GetRuntimeDirectory().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      string root = Path.GetDirectoryName(runtimeFolder);
      if (id.Name != PlatformID.STANDARD || root == null || !Directory.Exists(root))
        return new string[0];

      string folderName = "v" + id.Version.ToString(2);
      ArrayList result = new ArrayList();
      foreach (string folder in SortUtil.SortStrings(Directory.GetDirectories(root)))
      {
        string name = Path.GetFileName(folder);
        if (name == folderName || name.StartsWith(folderName + "."))
          result.Add(folder);
      }
      return (string[]) result.ToArray(typeof (string));
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }
  }
}
