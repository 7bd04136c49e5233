/*
 * Supplies a callers tree to the tree builder. The root groups the given node's inner nodes, and
 * each node's children are the meta nodes of its callers, sorted by time. The constructor seeds
 * the root with a table of each inner node's own calls and time, which GetElementInfo reads when
 * shares are computed.
 */
using System.Collections;
using JetBrains.dotTrace.SnapShotTree;
using System;
using System.Collections.Generic;
using JetBrains.dotTrace.Utils.AsyncTreeSupprot;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.dotTrace.Controls.IconCreator;
using JetBrains.dotTrace.Controls.src.CallersTree;

namespace JetBrains.dotTrace.Controls.CallersTree
{
  // MelbeTra disable once InconsistentNaming
  public class CallersTreeStructure : ITreeStructureWithAsyncNodes
  {
    readonly SnapshotMetaNode myRoot;
    public CallersTreeStructure(SnapshotMetaNode root)
    {
      myRoot = new SnapshotMetaNode(root.InnerNodes);
      Hashtable table = new Hashtable();
      foreach (SnapShotNode node in root.InnerNodes)
      {
        CalleeInfoTableForCallerCalleePair.Info info = new CalleeInfoTableForCallerCalleePair.Info();
        info.Calls = node.Data.NumberOfCalls;
        info.Time = node.Data.Time;
        // Hashtable.Add throws if the same node appears twice among the inner nodes.
        table.Add(node,info);
      }
      myRoot.Tag = new CalleeInfoTableForCallerCalleePair(table);
    }

    public ICollection GetChildren(object o)
    {
      return GetChildren(o,NullProgressIndicator.INSTANCE);
    }
    public ICollection GetChildren(object o,IProgressIndicator progress)
    {
      SnapshotMetaNode node = (SnapshotMetaNode) o;
      SnapshotMetaNode[] resultNodes = node.GetParentMetaNodes(progress);
      Array.Sort(resultNodes,new SSNodeCollectionTimeComparer());
      double parenttime = CalleeInfoTableForCallerCalleePair.GetElementInfo(node).Time;
      int count =0;
      var list = new ArrayList();
      foreach(SnapshotMetaNode subnode in resultNodes)
      {
        // A caller whose time is more than a tenth of this node's time gets a ratio icon. With a
        // parent time of 2.0, a caller at 0.3 gives 0.15 and is wrapped, while one at 0.1 gives
        // 0.05 and is not.
        if (CalleeInfoTableForCallerCalleePair.GetElementInfo(subnode).Time/parenttime > 0.1)
        {
          count++;
          var result = new ImagedSnapShotMetaNode(subnode);
          var targettime = CalleeInfoTableForCallerCalleePair.GetElementInfo(subnode).Time;
          result.Image = RatioIconCreator.GetImage((float) (targettime/parenttime));
          list.Add(result);
        }
        else
        {
          list.Add(subnode);
        }
      }
      // The wrapped list is returned only when at least two callers pass the threshold. Otherwise
      // the plain sorted array is returned and no icons appear.
      if(count>1)
      {
        return list;
      }
      return resultNodes;
    }
    public bool AreChildrenEquivalent(object child1, object child2)
    {
      return child1 == child2;
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      return child.GetHashCode();
    }
    public object SaveItem(object item)
    {
      return item;
    }
    public object RestoreItem(object o)
    {
      return o;
    }

    public bool CanHaveChildren(object o)
    {
      SnapshotMetaNode node = (SnapshotMetaNode) o;
      return node.CanHaveNonRootParent();
    }

    public bool IsInitiallyExpanded(object o)
    {
      SnapshotMetaNode node = (SnapshotMetaNode) o;
      // Only the root starts expanded.
      if(node==myRoot)
      {
        return true;
      }
      return false;
    }
    public object Root
    {
      get
      {
        return myRoot;
      }
    }
    
    public bool AutoExpandSingleChild { get { return true; } }
  }
}
