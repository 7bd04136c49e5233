using System.Collections;

namespace JetBrains.dotTrace.SnapShotTree
{
	public class DescendingTimeComparer : IComparer
	{
		public int Compare ( object x, object y )
		{
			SnapshotMetaNode first = (SnapshotMetaNode)x;
			SnapshotMetaNode second = (SnapshotMetaNode)y;
			float firstTime = first.ProfData.Time;
			float secondTime = second.ProfData.Time;

			// never report equality, so nodes with the same time are all kept
			int result = secondTime.CompareTo ( firstTime );
			if ( result == 0 )
				return 1;

			return result;
		}
	}
}
