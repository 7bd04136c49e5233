/*
 * Three searches that stop the iterator once a match is found: by Id, by Id while skipping a given
 * node and its subtree, and by the value of a named field. Each returns its match through Node,
 * which stays null if nothing matches.
 */
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	// finds a node by unique ID. 
	public class TreeListOperationFindNodeByID : TreeListOperation {
		private TreeListNode foundNode;
		private int nodeID;

		public TreeListOperationFindNodeByID(int nodeID) {
			this.foundNode = null;
			this.nodeID = nodeID;
		}

		public override void Execute(TreeListNode node) {
			if(node.Id == nodeID) this.foundNode = node;
		}
		/// <summary>
		/// Iteration goes on only while nothing has been found.
		/// </summary>
		public override bool CanContinueIteration(TreeListNode node) {
			return Node == null;
		}

		public TreeListNode Node { get { return foundNode; } }
	}

	// finds a node clone by unique ID. 
	public class TreeListOperationFindNodeCloneByID : TreeListOperationFindNodeByID {
		private TreeListNode nodeParent;

		public TreeListOperationFindNodeCloneByID(int nodeID, TreeListNode nodeParent)
				: base(nodeID) {
			this.nodeParent = nodeParent;
		}

		/// <summary>
		/// The excluded node's subtree is never entered and the node itself is never matched, so
		/// only a node with this Id elsewhere in the tree is found.
		/// </summary>
		public override bool NeedsVisitChildren(TreeListNode node) {
			return node != nodeParent;
		}

		public override void Execute(TreeListNode node) {
			if(node != nodeParent)
				base.Execute(node);
		}
	}

	// finds a node by value of the specified field. 
	public class TreeListOperationFindNodeByFieldVal : TreeListOperation {
		private TreeListNode node;
		private object val;
		private string fieldName;

		public TreeListOperationFindNodeByFieldVal(object val, string fieldName) {
			this.val = val;
			this.fieldName = fieldName;
			this.node = null;
		}

		public override void Execute(TreeListNode node) {
			// Matching uses val.Equals, so a boxed int 5 matches an int cell holding 5 but not a
			// long 5.
			if(val.Equals(node[fieldName]))
				this.node = node;
		}
		public override bool CanContinueIteration(TreeListNode node) {
			return Node == null;
		}

		public TreeListNode Node { get { return node; } }
	}
}
