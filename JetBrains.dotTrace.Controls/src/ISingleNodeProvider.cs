/*
 * Exposes a single snapshot node and whether one exists.
 */
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls
{
  public interface ISingleNodeProvider
  {
    SnapshotMetaNode GetSingleNode();

    bool SingleNodeExist { get; }
  }
}
