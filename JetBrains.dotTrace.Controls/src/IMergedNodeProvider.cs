/*
 * Exposes a merged snapshot node and whether one exists.
 */
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls
{
  public interface IMergedNodeProvider
  {
    SnapshotMetaNode GetMergedNode();
    
    bool MergedNodeExist { get; }
  }
}
