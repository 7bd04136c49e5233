/*
 * Entry point for one VCS integration. It exposes an id, an OnBeforeClose hook, and sub-providers
 * for changes, transactions, project items, files and history.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  ///<summary>
  /// Provides integration of basic common VCS operations
  ///</summary>
  public interface IVcsProvider
  {
    void OnBeforeClose();
    IChangeProvider ChangeProvider { get; }
    IVcsTransactionProvider TransactionProvider { get; }
    VcsId Id { get; }
    IVcsProjectItemProvider ProjectItemProvider { get; }
    IVcsFileProvider FileProvider { get; }
    IVcsHistoryProvider HistoryProvider { get; }
  }
}
