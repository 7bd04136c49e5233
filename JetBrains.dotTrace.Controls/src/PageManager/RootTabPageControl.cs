/*
 * Sets up the first tab, which shows the current snapshot's root and cannot be closed. The
 * constructor wraps SnapshotManager.Instance.CurrentSnapshot.RootNode in a SnapshotMetaNode for
 * the base class and keeps both the meta node and the raw root node.
 * ProfilerViewControlsCollection builds its tree of views once, on first use: a "Call Tree:" group
 * holding a by-thread view and an all-threads view, then a plain view and a hot spots view. The
 * default view is the by-thread call tree.
 */
using JetBrains.dotTrace.Controls.CalleeTree;
using JetBrains.dotTrace.Controls.ObjectsListView;
using JetBrains.dotTrace.Controls.PlainView;
using JetBrains.dotTrace.HotSpots;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SnapshotManagement;

namespace JetBrains.dotTrace.Controls.PageManager
{
	public class RootTabPageControl : TabPageControlBase
	{
		/// <summary>
		/// The meta node read back from the base class; the plain view and the hot spots view are
		/// built over it.
		/// </summary>
		private SnapshotMetaNode myRoot;
		/// <summary>
		/// The single snapshot root node; both call tree views are built from this node rather than
		/// from the meta node.
		/// </summary>
		private SnapShotNode myRootNode;
		private ObjectsTreeNode myObjectsCollection;

		public RootTabPageControl(AvaliableSignatures signatures)
			: base(new SnapshotMetaNode(new SnapShotNode[] { SnapshotManager.Instance.CurrentSnapshot.RootNode }), signatures, false)
		{
			Image = IconsResources.RootTabPageImage;
			myRoot = RootSNAPSHOTMetaNode;
			SnapShotNode[] rootNodes = new SnapShotNode[1];
			// The one-element array expects RootSNAPSHOTMetaNode.InnerNodes to hold exactly one
			// node, the root passed to the base constructor.
			RootSNAPSHOTMetaNode.InnerNodes.CopyTo(rootNodes, 0);
			myRootNode = rootNodes[0];
			// Runs after myRoot and myRootNode are assigned, because the view controls built in
			// ProfilerViewControlsCollection take them as input.
			InitializeProfilerViewControls();
		}

		protected override ObjectsTreeNode ProfilerViewControlsCollection
		{
			get
			{
				// The tree is built once and cached, so every caller gets the same control
				// instances.
				if (myObjectsCollection == null)
				{
					ObjectsTreeNode[] callTreeNodes = new ObjectsTreeNode[]
						{
							new ObjectsTreeNode(IconsResources.ByThreadsImage, ByThreadViewCreator.CreateControl(myRootNode), ThreadDescription, TabPageControlBase.GetThreadLegends()),
							new ObjectsTreeNode(IconsResources.AllThreadsImage, AllThreadTogetherViewCreater.CreateControl(myRootNode), ThreadDescription, TabPageControlBase.GetThreadLegends())
						};

					myObjectsCollection = new ObjectsTreeNode("Root", new ObjectsTreeNode[]
						{
							new ObjectsTreeNode("Call Tree:", callTreeNodes),
							new ObjectsTreeNode(IconsResources.PlainViewImage, new PlainViewControl(myRoot), PlainViewDescription, TabPageControlBase.GetPlainViewLegends()),
							new ObjectsTreeNode(IconsResources.HotSpotsImage, new HotSpotsViewControl(myRoot), HotSpotsDescription, TabPageControlBase.GetHotSpotsLegends())
						});
				}
				return myObjectsCollection;
			}
		}

		public override bool CanClose
		{
			get
			{
				return false;
			}
		}

		protected override object DefaultProfilerViewControl
		{
			get
			{
				// Nodes[0] is the "Call Tree:" group and its Nodes[0] is the by-thread view.
				// Reordering either array changes the default view. This getter also assumes the
				// cached tree has already been built.
				return myObjectsCollection.Nodes[0].Nodes[0].Object;
			}
		}
	}
}
