/*
 * Builds a callee tree control whose single root merges all children of the given snapshot node,
 * with both root and control labelled "All Threads".
 */
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
  public class AllThreadTogetherViewCreater
  {
    public static CalleeTreeViewControl CreateControl(SnapShotNode root)
    {
      SnapshotMetaNode node = new SnapshotMetaNode(root.Children);
      node.Name = "All Threads";
      CalleeTreeViewControl control = new CalleeTreeViewControl(node);
      control.Name = "All Threads";
      return control;
    }
  }
}
