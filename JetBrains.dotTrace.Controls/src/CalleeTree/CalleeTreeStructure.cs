/*
 * Describes the callee tree's shape to the abstract tree builder. Children come from a FilterProxy
 * over the current filter and are sorted by descending time. Two children count as equivalent when
 * they merge the same set of snapshot nodes, which lets the builder match nodes across rebuilds.
 * Only the root starts expanded, a single child is auto-expanded, and items are saved and restored
 * unchanged.
 */
using System;
using System.Collections;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
	public class CalleeTreeStructure : IAbstractTreeStructure
	{
		private readonly SnapshotMetaNode myRoot;

		public CalleeTreeStructure(SnapshotMetaNode root)
		{
			// The root is a new meta node copying the inner nodes and name, so IsInitiallyExpanded
			// matches this copy, not the node passed in.
			myRoot = new SnapshotMetaNode(root.InnerNodes);
			myRoot.Name = root.Name;
		}

		public ICollection GetChildren(object o)
		{
			SnapshotMetaNode node = (SnapshotMetaNode) o;

			// FilterManager.Instance must be set here; unlike the presenter, this code does not
			// check it for null.
			SnapshotMetaNode[] nodes = new FilterProxy(FilterManager.Instance.SnapshotNodeFilter).GetChildElements(node);

			Array.Sort(nodes, new DescendingTimeComparer());

			return nodes;
		}

		public bool AreChildrenEquivalent(object child1, object child2)
		{
			SnapshotMetaNode p1 = (SnapshotMetaNode) child1;
			SnapshotMetaNode p2 = (SnapshotMetaNode) child2;
			// Compares as sets, so order and repeated snapshot nodes do not matter.
			JetBrains.MelbeTra.Util.HashSet hPNs1 = new JetBrains.MelbeTra.Util.HashSet(p1.InnerNodes);
			JetBrains.MelbeTra.Util.HashSet hPNs2 = new JetBrains.MelbeTra.Util.HashSet(p2.InnerNodes);
			return hPNs1.ContainsAll(hPNs2) && hPNs2.ContainsAll(hPNs1);
		}

		public int GetChildEquivalenceHashCode(object child)
    {
			int hash = 0;
			SnapshotMetaNode node = (SnapshotMetaNode) child;
      foreach(SnapShotNode snnode in node.InnerNodes)
			{
        // Each element's hash is scaled by a power of two taken from the low five bits of the
        // running sum, since C# masks int shift counts. After a first element hashing to 5, the
        // next is multiplied by 32; an empty node hashes to 0.
        hash += snnode.GetHashCode() * (1 << hash);
			}
			return hash;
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
      return new FilterProxy(FilterManager.Instance.SnapshotNodeFilter).CanHaveChildren(node);
		}

		public bool IsInitiallyExpanded(object o)
    {
			if (o == Root)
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

		public bool AutoExpandSingleChild
    {
			get
      {
				return true;
			}
		}
	}

}
