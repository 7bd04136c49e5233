/*
 * Totals the call counts and times of one caller/callee grouping. The constructor sums every Info
 * in the node map once, and GetElementInfo returns that total for a meta node whose Tag holds the
 * table.
 */
using System.Collections;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.dotTrace.Utils;

namespace JetBrains.dotTrace.SnapShotTree
{
	public class CalleeInfoTableForCallerCalleePair
	{
		internal Hashtable myNodeToInfoMap;
		private Info myCachedInfo;

		public class Info {
			public double Time = 0;
			public uint Calls = 0;
		}

		public CalleeInfoTableForCallerCalleePair( Hashtable nodeToInfoMap )
		{
			// Summed only once, so later changes to the map do not show in the total.
			myCachedInfo = new Info();
			myNodeToInfoMap = nodeToInfoMap;
			foreach ( Info info in nodeToInfoMap.Values )
			{
				myCachedInfo.Calls += info.Calls;
				myCachedInfo.Time += info.Time;
			}
		}

		public static Info GetElementInfo ( SnapshotMetaNode elem )
		{
			// Tag must hold this table type, or the cast throws.
			CalleeInfoTableForCallerCalleePair table = (CalleeInfoTableForCallerCalleePair)elem.Tag;
			return table.myCachedInfo;
		}
	}
}
