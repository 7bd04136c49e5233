using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
  /// <summary>
  /// The newer name for the file managers' part: the changes made to the solutions' files outside
  /// the program are committed to them. Directories advised to it are watched too: a change inside
  /// one is handed on by its change provider (a FileSystemChange) with the next commit.
  /// </summary>
  public class FileSystemTracker
  {
    private static readonly FileSystemTracker ourInstance = new FileSystemTracker();

    public static FileSystemTracker Instance
    {
      get { return ourInstance; }
    }

    private readonly FileSystemChangeProvider myChangeProvider = new FileSystemChangeProvider();
    private ChangeManager myChangeManager;
    /// <summary>
    /// The watchers of each advised directory, one an advice.
    /// </summary>
    private readonly Hashtable myWatchers = new Hashtable();
    private bool myChanged;

    private FileSystemTracker()
    {
    }

    public IChangeProvider ChangeProvider
    {
      get { return myChangeProvider; }
    }

    public void AdviseDirectoryChanges(FileSystemPath path)
    {
      FileSystemWatcher watcher = new FileSystemWatcher(path.FullPath);
      watcher.IncludeSubdirectories = true;
      watcher.Created += new FileSystemEventHandler(OnChanged);
      watcher.Deleted += new FileSystemEventHandler(OnChanged);
      watcher.Renamed += new RenamedEventHandler(OnRenamed);
      watcher.EnableRaisingEvents = true;
      lock (myWatchers)
      {
        ArrayList watchers = (ArrayList) myWatchers[path];
        if (watchers == null)
          myWatchers[path] = watchers = new ArrayList();
        watchers.Add(watcher);
      }
    }

    public void UnadviseDirectoryChanges(FileSystemPath path)
    {
      FileSystemWatcher watcher;
      lock (myWatchers)
      {
        ArrayList watchers = (ArrayList) myWatchers[path];
        if (watchers == null)
          return;
        watcher = (FileSystemWatcher) watchers[watchers.Count - 1];
        watchers.RemoveAt(watchers.Count - 1);
        if (watchers.Count == 0)
          myWatchers.Remove(path);
      }
      watcher.Dispose();
    }

    private void OnChanged(object sender, FileSystemEventArgs e)
    {
      lock (myWatchers)
        myChanged = true;
    }

    private void OnRenamed(object sender, RenamedEventArgs e)
    {
      OnChanged(sender, e);
    }

    /// <summary>
    /// Each open solution's file manager delivers the changes collected since its last commit, as
    /// one task of the executor; then a change in the watched directories is handed on.
    /// </summary>
    public void CommitChanges(ITaskExecutor executor)
    {
      executor.ExecuteTaskNonCancelable(new TaskWithProgress(CommitExternalChanges), "Synchronizing with the file system");

      lock (myWatchers)
      {
        if (!myChanged)
          return;
        myChanged = false;
      }
      ChangeManager changeManager = ChangeManager.Instance;
      if (changeManager == null)
        return;
      if (changeManager != myChangeManager)
      {
        changeManager.RegisterChangeProvider(myChangeProvider);
        myChangeManager = changeManager;
      }
      changeManager.OnProviderChanged(myChangeProvider, new FileSystemChange(), new SimpleTaskExecutor());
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

    /// <summary>
    /// The file system's changes start here; they depend on no other provider's.
    /// </summary>
    private class FileSystemChangeProvider : IChangeProvider
    {
      public IChange Execute(IChangeMap changeMap)
      {
        return null;
      }
    }
  }

  /// <summary>
  /// Files or directories were made, deleted or renamed in a directory advised to the FileSystemTracker.
  /// </summary>
  public class FileSystemChange : IChange
  {
  }
}
