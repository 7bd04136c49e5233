/*
 * Collects the nodes that a visible-node operation passes to Execute into one list, exposed live
 * through Nodes; the Id variant adds only nodes whose Id equals the constructor's value.
 */
using System.Collections;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	internal class TreeListOperationAddNode : TreeListVisibleNodeOperation {
		ArrayList al;
		internal TreeListOperationAddNode() {
			this.al = new ArrayList();
		}
		public override void Execute(TreeListNode node) {
			this.al.Add(node);
		}
		public virtual IList Nodes { get { return this.al; } }
	}
	internal class TreeListOperationAddNodeById : TreeListOperationAddNode {
		int id;
		internal TreeListOperationAddNodeById(int id) {
			this.id = id;
		}
		public override void Execute(TreeListNode node) {
			if(node.Id == id) base.Execute(node);
		}
	}
}
