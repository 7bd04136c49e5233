/*
 * Provides a tab for any SnapshotMetaNode, offering four views of it: callee tree, callers tree,
 * plain view and hot spots. The base is constructed with true where the root tab passes false. The
 * view tree is built once, on first access, with each view control taking RootSNAPSHOTMetaNode.
 * The default view is the first entry, the callee tree. MergedIconTabPage only picks the tab icon.
 */
using JetBrains.dotTrace.Controls.CalleeTree;
using JetBrains.dotTrace.Controls.CallersTree;
using JetBrains.dotTrace.Controls.ObjectsListView;
using JetBrains.dotTrace.Controls.PlainView;
using JetBrains.dotTrace.HotSpots;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.PageManager
{
	public class TabPageControl : TabPageControlBase
	{
		private ObjectsTreeNode myObjectsCollection;

		public TabPageControl(SnapshotMetaNode root, AvaliableSignatures signatures) : base(root, signatures, true)
		{
			InitializeProfilerViewControls();
		}

		/// <summary>
		/// A write-only switch: true shows MergedTabPageImage and false shows
		/// NotMergedTabPageImage.
		/// </summary>
		public bool MergedIconTabPage
		{
			set
			{
				if (value)
				{
					Image = IconsResources.MergedTabPageImage;
					return;
				}
				Image = IconsResources.NotMergedTabPageImage;
			}
		}

		protected override ObjectsTreeNode ProfilerViewControlsCollection
		{
			get
			{
				if (myObjectsCollection == null)
				{
					// Unlike the root tab, these views sit directly under "Root" with no "Call
					// Tree:" group, so indices in this tree are one level shallower.
					myObjectsCollection = new ObjectsTreeNode("Root", new ObjectsTreeNode[]
						{
							new ObjectsTreeNode(IconsResources.AllThreadsImage, new CalleeTreeViewControl(RootSNAPSHOTMetaNode), ThreadDescription, TabPageControlBase.GetThreadLegends()),
							new ObjectsTreeNode(IconsResources.BackTracesImage, new CallersTreeViewControl(RootSNAPSHOTMetaNode), BackTracesDescription, TabPageControlBase.GetBackTracesLegends()),
							new ObjectsTreeNode(IconsResources.PlainViewImage, new PlainViewControl(RootSNAPSHOTMetaNode), PlainViewDescription, TabPageControlBase.GetPlainViewLegends()),
							new ObjectsTreeNode(IconsResources.HotSpotsImage, new HotSpotsViewControl(RootSNAPSHOTMetaNode), HotSpotsDescription, TabPageControlBase.GetHotSpotsLegends())
						});
				}
				return myObjectsCollection;
			}
		}

		protected override object DefaultProfilerViewControl
		{
			get
			{
				// Nodes[0] is the callee tree view. This reads the cached tree, so
				// ProfilerViewControlsCollection must already have built it.
				return myObjectsCollection.Nodes[0].Object;
			}
		}
	}
}
