using System.IO;

using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  /// <summary>
  /// Changes to the project structure that refactorings make.
  /// </summary>
  public sealed class ProjectModificationUtil
  {
    private ProjectModificationUtil()
    {
    }

    /// <summary>
    /// Adds a new file named name to the folder of file, creating it empty on disk if it is not
    /// there. Returns null when the folder already holds an item of that name or the file can't be
    /// made.
    /// </summary>
    public static IProjectFile CreateFileNearby(IProjectFile file, string name)
    {
      IProjectItem folder = file.GetParent();
      if (folder == null || folder.GetSubItem(name) != null)
        return null;
      string location = Path.Combine(Path.GetDirectoryName(file.Location), name);
      try
      {
        if (!File.Exists(location))
          File.Create(location).Close();
      }
      catch (IOException)
      {
        return null;
      }
      catch (System.UnauthorizedAccessException)
      {
        return null;
      }
      IProjectFile newFile = folder.CreateProjectFile(location) as IProjectFile;
      // Opened in the host's editor, as every file a refactoring edits is before it is changed: the
      // text written into the new file's document then goes to the host's buffer, not to a copy of
      // the file that the host's buffer replaces when it opens.
      Shell.Shell.Instance.EditorManager.OpenEditor(location);
      return newFile;
    }
  }
}
