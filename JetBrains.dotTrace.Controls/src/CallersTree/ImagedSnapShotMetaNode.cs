/*
 * Snapshot meta node with a public Image field that callers may set; its three constructors only
 * forward to the base.
 */
using System.Collections;
using System.Drawing;

using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.src.CallersTree
{
	class ImagedSnapShotMetaNode : SnapshotMetaNode
	{
		public Image Image;
		public ImagedSnapShotMetaNode(ICollection nodes, float ownTime) : base(nodes, ownTime)
		{
		}

		public ImagedSnapShotMetaNode(SnapshotMetaNode p) : base(p)
		{
		}

		public ImagedSnapShotMetaNode(ICollection nodes) : base (nodes)
		{
		}
	}
}
