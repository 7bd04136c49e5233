/*
 * Wraps an optional node filter so tree views treat an excluded node as a collapsed leaf: it shows
 * no children and reports its whole inclusive time as own time. A null filter, or an Included or
 * PartiallyIncluded result, leaves the node unchanged.
 */
namespace JetBrains.dotTrace.SnapShotTree
{
	public class FilterProxy
	{
		private ISnapshotNodeFilter myFilter;
		private SnapshotMetaNode[] EmptyArray = new SnapshotMetaNode[0];

		public FilterProxy ( ISnapshotNodeFilter filter )
		{
			myFilter = filter;
		}

		public float GetElementOwnTimeInSec ( SnapshotMetaNode metaNode )
		{
			if ( myFilter == null || myFilter.Match ( metaNode ) != FilterResult.Excluded )
				return metaNode.GetElementOwnTimeInSec();

			// Excluded node: its whole subtree time counts as its own.
			return metaNode.ProfData.Time;
		}

		public float GetSSNodeOwnTimeInSec ( SnapShotNode n )
		{
			if ( myFilter == null || myFilter.Match ( n ) != FilterResult.Excluded )
				return n.OwnTime;

			return n.Data.Time;
		}

		public bool CanHaveChildren ( SnapshotMetaNode c )
		{
			return ( myFilter == null || myFilter.Match ( c ) != FilterResult.Excluded ) && c.CanHaveChildren();
		}

		public SnapshotMetaNode[] GetChildElements ( SnapshotMetaNode c )
		{
			if ( myFilter == null || myFilter.Match ( c ) != FilterResult.Excluded )
				return c.GetChildElements();

			return EmptyArray;
		}
	}
}
