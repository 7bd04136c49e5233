/*
 * Provider that answers every provider role itself, with the same behaviour as the null provider.
 * Every item reads as up to date. It gives no writability, commit targets or history text, and its
 * version-control actions do nothing. File and directory creation and deletion act directly on
 * disk. In addition it keeps a table of strings per project file. The indexer sets and reads these
 * strings, and no other member uses them.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public class TestVcsProvider :  IVcsProvider, IVcsProjectItemProvider,
    IVcsFileProvider, IVcsHistoryProvider
  {
    /// <summary>
    /// The table is keyed by IProjectFile. A file that was never set reads back as null, because
    /// Hashtable returns null for a missing key.
    /// </summary>
    private Hashtable myVirtualLastVersions = new Hashtable();

    public string this[IProjectFile projectFile]
    {
      get
      {
        if (projectFile == null)
        {
          // Both accessors reject a null file up front and throw with the parameter name.
          throw new ArgumentNullException("projectFile");
        }
        return (string) myVirtualLastVersions[projectFile];
      }
      set
      {
        if (projectFile == null)
        {
          throw new ArgumentNullException("projectFile");
        }
        // Assigning null keeps the key with a null value, which reads back the same as an unset
        // file.
        myVirtualLastVersions[projectFile] = value;
      }
    }

    public VcsId Id { get { return new VcsId("test"); } }

    public void OnBeforeClose() {}
    public IChangeProvider ChangeProvider { get { return null; } } 
    public IVcsTransactionProvider TransactionProvider { get { return null; } }
    public IVcsProjectItemProvider ProjectItemProvider { get { return this; } }
    public IVcsFileProvider FileProvider { get { return this; } }
    public IVcsHistoryProvider HistoryProvider { get { return this; } }

    public string GetLastUpdatedText(FileSystemPath path) { return string.Empty; }
    public void CreateFile(FileSystemPath path) 
    {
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
      // The delete is not recursive, so it fails on a directory that still has contents.
      Directory.Delete(path.FullPath);
    }
    public CommitTarget[] CommitTargets { get { return new CommitTarget[0]; } }
    
    public bool EnsureWritable(IProjectItem[] items) { return false; }
    public VcsItemStatus GetStatus(IProjectItem item) { return VcsItemStatus.UP_TO_DATE; }
    public void CheckIn(IProjectItem item, string comment) {}
    public void CheckOut(IProjectItem item) {}
    public void Add(IProjectItem item) {}
    public void Remove(IProjectItem item) {}
    public void Commit(FileSystemPath path, string comment) {}
    public void RollbackLocalChanges(FileSystemPath path) {}
  }
}
