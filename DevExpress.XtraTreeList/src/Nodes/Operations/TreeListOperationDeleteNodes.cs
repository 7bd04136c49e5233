/*
 * Cleans up each node of a deleted subtree as the iterator visits it. The node is removed from the
 * selection and from the height records. Its data row is also removed, unless a node with the same
 * Id exists outside deletedNode.
 */
namespace DevExpress.XtraTreeList.Nodes.Operations {
	public class TreeListOperationDeleteNodes : TreeListOperation {
		private TreeList treeList;
		private TreeListNode deletedNode;

		public TreeListOperationDeleteNodes(TreeListNode deletedNode, TreeList treeList) {
			this.deletedNode = deletedNode;
			this.treeList = treeList;
		}

		public override void Execute(TreeListNode node) {
			this.TreeList.Selection.InternalRemove(node);
			// this is a hack to find out whether node was cloned or not
			TreeListOperationFindNodeCloneByID operation = new TreeListOperationFindNodeCloneByID(node.Id, this.deletedNode);
			this.TreeList.NodesIterator.DoOperation(operation);
			// When no node outside deletedNode has this Id, the row is removed and
			// SynchronizeNodesID is called with step -1.
			if(operation.Node == null) {
				this.TreeList.Data.Remove(node);
				this.TreeList.SynchronizeNodesID(node.Id, -1);
			}
			this.TreeList.RemoveNodeHeight(node);
		}

		protected TreeList TreeList {
			get {
				return this.treeList;
			}
		}
	}
}
