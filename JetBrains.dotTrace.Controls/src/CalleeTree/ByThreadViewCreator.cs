/*
 * Builds the "By Thread" callee tree control over a meta node that wraps only the given snapshot
 * node. When the current snapshot has a first thread node, the control then navigates to that
 * thread's tree node.
 */
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
  public class ByThreadViewCreator
  {
    public static CalleeTreeViewControl CreateControl(SnapShotNode root)
    {
      SnapshotMetaNode node = new SnapshotMetaNode(new SnapShotNode[] {root});
      CalleeTreeViewControl control = new CalleeTreeViewControl(node,false);
      control.Name = "By Thread";
      SnapShotNode firstThreadNode = SnapshotManager.Instance.CurrentSnapshot.FirstThreadNode;
      // The lookup goes through the presenter's snapshot-node map, which UpdateNode fills, so it
      // finds only tree nodes that have already been rendered.
      if (firstThreadNode != null)
        control.GetMarkedNodeContainer().NavigateToNode(control.CalleeTreePresenter.GetNodeFromSSNode(firstThreadNode));
      return control;
    }
  }
}
