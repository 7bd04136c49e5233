/*
 * Save records each visited node's expanded state and Tag in a table keyed by Id, and Restore
 * applies that table to nodes with matching Ids. CloneChildren copies the descendants of a
 * collection into another collection. It maps each original child collection to the matching
 * collection of its clone.
 */
using System.Collections;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	// save nodes' data 
	public class TreeListOperationSaveNodesData : TreeListOperation {
		private Hashtable nodesData;

		public TreeListOperationSaveNodesData() {
			this.nodesData = new Hashtable();
		}

		public override void Execute(TreeListNode node) {
			NodeData nodeData = new NodeData(node.Expanded, node.Tag);
			// A later node with the same Id overwrites the earlier entry.
			this.nodesData[node.Id] = nodeData;
		}

		public Hashtable NodesData {
			get {
				return nodesData;
			}
		}
	}

	// restores nodes' data 
	public class TreeListOperationRestoreNodesData : TreeListOperation {
		private Hashtable nodesData;

		public TreeListOperationRestoreNodesData(Hashtable nodesData) {
			this.nodesData = nodesData;
		}

		public override void Execute(TreeListNode node) {
			NodeData nodeData = (NodeData)nodesData[node.Id];
			// Nodes whose Id was not saved keep their current state.
			if(nodeData != null) {
				node.Expanded = nodeData.expanded;
				node.Tag = nodeData.data;
			}
		}
	}

	//clone children only (not nodes itself)
	public class TreeListOperationCloneChildren : TreeListOperation {
		TreeListNode lastClone;
		Hashtable pairs;

		public TreeListOperationCloneChildren(TreeListNodes ownerClone, TreeListNodes children) {
			this.pairs = new Hashtable();
			this.pairs[children] = ownerClone;
			this.lastClone = null;
		}

		public override void Execute(TreeListNode node) {
			TreeListNode cl = this.lastClone = (TreeListNode)node.Clone();
			// The clone's owner is looked up from the original's owner, so the parent's child
			// collection must already have been mapped.
			cl.owner = (TreeListNodes)this.pairs[node.owner];
			cl.owner._add(cl);
		}

		public override bool NeedsVisitChildren(TreeListNode node) {
			// Relies on lastClone being this node's clone: it maps the node's child collection to
			// the clone's, so the children visited next are added there.
			this.pairs[node.Nodes] = this.lastClone.Nodes;
			return true;
		}
	}
}
