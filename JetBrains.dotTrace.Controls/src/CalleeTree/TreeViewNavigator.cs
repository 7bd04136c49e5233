/*
 * Finds call paths for a function signature in the callee tree. It collects every node with that
 * signature under the control's root, and opens the path to one by climbing its Parent links until
 * it reaches a row that already exists.
 */
using System.Collections;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SnapshotManagement;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
  
  internal class TreeViewNavigator : FindProviderBase
  {
    public TreeViewNavigator(CalleeTreeViewControl parent):base(parent){}
    protected override bool FindAndExpandNodeWhatContain(object key)
    {
      return FindAndExpandNodeWhatContainKeyWithParent(key, new ParentCalculator());
    }

    protected override ICollection FindKeysBySignatureInternal(FunctionSignature signature)
    {
      CalleeTreeViewControl calleeTreeViewControl = (CalleeTreeViewControl)ParentTreeViewControl;
      SnapshotMetaNode root = (SnapshotMetaNode) calleeTreeViewControl.TreeStructure.Root;
      return SnapshotManager.Instance.SSNodeHelper.GetNodesBySignatureInSubTree(signature, root);
    }

    private class ParentCalculator: INodeKeyParentCalculator
    {
      public object GetParentKey(object key)
      {
        // Keys here are snapshot nodes, so a key's parent is simply its Parent node.
        return ((SnapShotNode)key).Parent;
      }
    }
  }
}
