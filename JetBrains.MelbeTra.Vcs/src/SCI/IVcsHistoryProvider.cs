/*
 * Per-path history operations: read the last updated text and roll back local changes.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public interface IVcsHistoryProvider
  {
    string GetLastUpdatedText(FileSystemPath path);
    void RollbackLocalChanges(FileSystemPath path);
  }
}
