/*
 * Orders snapshot meta nodes by caller-callee time, largest first. Two nodes count as equal
 * whenever either one has no info.
 */
using System;
using System.Collections;

using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.CallersTree
{
	public class SSNodeCollectionTimeComparer : IComparer
	{
		public SSNodeCollectionTimeComparer()
		{
		}

		public int Compare(object x, object y)
		{
			SnapshotMetaNode xn = (SnapshotMetaNode)x;
			SnapshotMetaNode yn = (SnapshotMetaNode) y;

			CalleeInfoTableForCallerCalleePair.Info xInfo = CalleeInfoTableForCallerCalleePair.GetElementInfo(xn);
			CalleeInfoTableForCallerCalleePair.Info yInfo = CalleeInfoTableForCallerCalleePair.GetElementInfo(yn);
			if (xInfo == null || yInfo == null) return 0;
          
			// Negating CompareTo gives descending order: times 0.5 and 0.2 yield -1, so 0.5 sorts
			// first.
			return -(xInfo.Time.CompareTo(yInfo.Time));
      
		}
	}
}
