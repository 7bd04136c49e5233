/*
 * A provider that does nothing for version control, returned for project items whose project has
 * no mapped provider. One shared instance answers every provider role itself. It reports every
 * item as up to date, refuses to make files writable, and offers no commit targets or history
 * text. Check-in, check-out, add, remove, commit and rollback do nothing. Only the file operations
 * have an effect: they create and delete files and directories directly on disk.
 */
using System.IO;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public sealed class NullVcsProvider : 
    IVcsProvider, IVcsProjectItemProvider, IVcsFileProvider, IVcsHistoryProvider
  {
    /// <summary>
    /// This shared instance also serves as a hashtable key in VcsManagerImpl.SplitByProviders, so
    /// all items of unmapped projects group under it.
    /// </summary>
    public static readonly NullVcsProvider Instance = new NullVcsProvider();

    /// <summary>
    /// A new VcsId is built on each call. It still matches other "null" ids because VcsId compares
    /// by its string.
    /// </summary>
    public VcsId Id { get { return new VcsId("null"); } }
    
    // IVcsProvider
    public IChangeProvider ChangeProvider { get { return null; } }
    public IVcsTransactionProvider TransactionProvider { get { return null; } }
    public IVcsProjectItemProvider ProjectItemProvider { get { return this; } }

    // IVcsProjectItemProvider
    public VcsItemStatus GetStatus(IProjectItem item) { return VcsItemStatus.UP_TO_DATE; }
    public bool EnsureWritable(IProjectItem[] items) { return false; }
    public void CheckIn(IProjectItem item, string comment) { }
    public void CheckOut(IProjectItem item) {}
    public void Add(IProjectItem item) {}
    public void Remove(IProjectItem item) {}

    // IVcsFileProvider
    public IVcsFileProvider FileProvider { get { return this; } }
    public void CreateFile(FileSystemPath path) 
    {
      // Close releases the handle that File.Create returns, leaving an empty file. An existing
      // file at the path is truncated.
      File.Create(path.FullPath).Close();
    }
    public void CreateDirectory(FileSystemPath path) 
    {
      Directory.CreateDirectory(path.FullPath);
    }
    public void DeleteFile(FileSystemPath path) 
    {
      File.Delete(path.FullPath);
    }
    public void DeleteDirectory(FileSystemPath path) 
    {
      // Directory.Delete without the recursive flag throws if the directory is not empty.
      Directory.Delete(path.FullPath);
    }

    public CommitTarget[] CommitTargets { get { return new CommitTarget[0]; } }
    public void Commit(FileSystemPath path, string comment) {}

    // IVcsHistoryProvider
    public IVcsHistoryProvider HistoryProvider { get { return this; } }
    public string GetLastUpdatedText(FileSystemPath path) { return string.Empty; }
    
    public void RollbackLocalChanges(FileSystemPath path) {}
    
    public void OnBeforeClose() {}
  }
}
