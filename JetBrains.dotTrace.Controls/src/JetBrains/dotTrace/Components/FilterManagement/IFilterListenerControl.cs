using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Components.FilterManagement
{
  /// <summary>
  /// A view that brings itself up to date when the snapshot filter changes. FilterChangingPresumablyTime is its
  /// share of the work, against the other listeners.
  /// </summary>
  public interface IFilterListenerControl
  {
    void OnFilterChanged(ISnapshotNodeFilter newFilter, IProgressIndicator i);
    double FilterChangingPresumablyTime { get; }
  }
}
