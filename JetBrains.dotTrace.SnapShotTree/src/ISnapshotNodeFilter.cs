/*
 * Classifies raw nodes and meta nodes into one of three filter results.
 */
namespace JetBrains.dotTrace.SnapShotTree
{
	public interface ISnapshotNodeFilter
	{
		FilterResult Match ( SnapShotNode node );
		FilterResult Match ( SnapshotMetaNode metaNodes );
	}
}
