/*
 * Finds the tree keys for a function signature in a view that has two fixed levels. The root's
 * children are InfoContainers, and each of those has SnapshotMetaNode children. Every match
 * becomes a HierarchicalKey. It is nested from a "root" key through the container's signature and
 * the meta node's signature, then down through the snapshot nodes that lead to the match. The base
 * class receives these keys and later passes them back to FindAndExpandNodeWhatContain, which
 * expects HierarchicalKey.
 */
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapshotManagement;

namespace JetBrains.dotTrace.Controls.PlainView {
  internal class TreeViewNavigator : FindProviderBase {
    public TreeViewNavigator(MyInfoContainerListControl parent) : base(parent) {}

    protected override bool FindAndExpandNodeWhatContain(object key) {
      return FindAndExpandNodeWhatContainKeyWithParent((HierarchicalKey) key);
    }

    protected override System.Collections.ICollection FindKeysBySignatureInternal(JetBrains.dotTrace.SnapShotTree.FunctionSignature signature) {
      MyInfoContainerListControl treeList = (MyInfoContainerListControl) ParentTreeViewControl;
      System.Collections.ArrayList result = new System.Collections.ArrayList();

      object root = treeList.DevExpressTreeStructure.Root;
      System.Collections.ICollection children = treeList.DevExpressTreeStructure.GetChildren(root);

      HierarchicalKey cur = HierarchicalKey.CreateRootKey("root");
      foreach (InfoContainer i in children) {
        System.Collections.ICollection children1 = treeList.DevExpressTreeStructure.GetChildren(i);
        foreach (JetBrains.dotTrace.SnapShotTree.SnapshotMetaNode metaNode in children1)
        {
            JetBrains.dotTrace.SnapShotTree.ProfData profData = metaNode.ProfData;
            // This key addresses the meta node itself: root, then container signature, then meta
            // node signature.
            HierarchicalKey key = HierarchicalKey.CreateNestedKey(profData.Signature, HierarchicalKey.CreateNestedKey(i.mySignature, cur));

            FindInSubTree(result, key, metaNode, signature);
        }
        
        // A container whose own signature matches is reported as well, with a key one level
        // shallower than those found in its subtrees.
        if (i.mySignature == signature) {
          result.Add(HierarchicalKey.CreateNestedKey(i.mySignature, cur));
        }
      }
      return result;
    }
    
    /// <summary>
    /// Adds one key per node returned by the helper. Each key extends the meta node's key with the
    /// signatures on the path from the meta node's base down to that node.
    /// </summary>
    private void FindInSubTree(System.Collections.ArrayList result, HierarchicalKey key, JetBrains.dotTrace.SnapShotTree.SnapshotMetaNode metaNode, SnapShotTree.FunctionSignature signature)
    {
        System.Collections.ICollection matchedNodes = SnapshotManager.Instance.SSNodeHelper.GetRootestNodesBySignatureInSubTree( signature, metaNode );
        foreach(SnapShotTree.SnapShotNode child in matchedNodes)
        {
            SnapShotTree.SnapShotNode parent = child;
            System.Collections.Stack path = new System.Collections.Stack();
            // Climbs from the match until it reaches a node that the meta node treats as its base.
            // That base node adds no level of its own. If the match is itself such a node, the
            // path is empty and the meta node's key is used unchanged.
            while( !metaNode.BaseSnapShotNodeIn( parent ) )
            {
                path.Push( parent );
                parent = parent.Parent;
            }
            
            HierarchicalKey curHierarchy = key;
            // The stack returns nodes top-down. For a match C under B under base node A, B is
            // nested first and then C, giving key → B → C.
            while( path.Count != 0 )
            {
                curHierarchy = HierarchicalKey.CreateNestedKey(((SnapShotTree.SnapShotNode)path.Pop()).Data.Signature , curHierarchy);
            }
            result.Add(curHierarchy);
        }
    }
  }
}
