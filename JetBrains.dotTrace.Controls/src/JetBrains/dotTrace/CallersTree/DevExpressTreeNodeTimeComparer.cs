/*
 * Orders tree-list rows by the caller-callee time of the meta node each row holds, largest first.
 */
using System;
using System.Collections;

using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.CallersTree
{

	public class DevExpressTreeNodeTimeComparer : IComparer
	{
		public DevExpressTreeNodeTimeComparer()
		{
		}

		public int Compare(object x, object y)
		{
			// Each row's Data must be a SnapshotMetaNode, or the cast throws.
			SnapshotMetaNode xn = (SnapshotMetaNode) ((DevExpressTreeNode)x).Data;
			SnapshotMetaNode yn = (SnapshotMetaNode) ((DevExpressTreeNode)y).Data;

			CalleeInfoTableForCallerCalleePair.Info xInfo = CalleeInfoTableForCallerCalleePair.GetElementInfo(xn);
			CalleeInfoTableForCallerCalleePair.Info yInfo = CalleeInfoTableForCallerCalleePair.GetElementInfo(yn);
			// Either side lacking info makes the pair compare equal.
			if (xInfo == null || yInfo == null) return 0;
          
			return -(xInfo.Time.CompareTo(yInfo.Time));
      
		}
	}
}
