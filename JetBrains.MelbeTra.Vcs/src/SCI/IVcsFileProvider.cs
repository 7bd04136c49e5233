using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  ///<summary>
  /// Provides SCI functionality for files by their paths
  ///</summary>
  public interface IVcsFileProvider
  {
    /// <summary>
    /// Path-based operations for files that are not addressed as project items.
    /// </summary>
    void CreateFile(FileSystemPath path);
    void CreateDirectory(FileSystemPath path);
    void DeleteFile(FileSystemPath path);
    void DeleteDirectory(FileSystemPath path);
    CommitTarget[] CommitTargets { get; } 
    /// <summary>
    /// Commits the given path with a comment.
    /// </summary>
    void Commit(FileSystemPath path, string comment);
  }
}
