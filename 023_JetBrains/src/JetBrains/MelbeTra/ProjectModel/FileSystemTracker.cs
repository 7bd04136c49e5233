using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.ProjectModel
{
  /// <summary>
  /// The newer name for the file managers' part: the changes made to the solutions' files outside
  /// the program are committed to them.
  /// </summary>
  public class FileSystemTracker
  {
    private static readonly FileSystemTracker ourInstance = new FileSystemTracker();

    public static FileSystemTracker Instance
    {
      get { return ourInstance; }
    }

    private FileSystemTracker()
    {
    }

    /// <summary>
    /// Each open solution's file manager delivers the changes collected since its last commit, as
    /// one task of the executor.
    /// </summary>
    public void CommitChanges(ITaskExecutor executor)
    {
      executor.ExecuteTaskNonCancelable(new TaskWithProgress(CommitExternalChanges), "Synchronizing with the file system");
    }

    private static object CommitExternalChanges(IProgressIndicator progress)
    {
      foreach (ISolution solution in SolutionManager.Instance.GetSolutions())
      {
        FileManager fileManager = FileManager.GetInstance(solution);
        if (fileManager != null)
          fileManager.CommitExternalChanges();
      }
      return null;
    }
  }
}
