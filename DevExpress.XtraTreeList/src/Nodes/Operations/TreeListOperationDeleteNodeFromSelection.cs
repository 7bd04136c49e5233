/*
 * Removes from the given multi-selection every node the iterator visits.
 */
namespace DevExpress.XtraTreeList.Nodes.Operations {
	internal class TreeListOperationDeleteNodeFromSelection : TreeListOperation {
		TreeListMultiSelection selection;
		internal TreeListOperationDeleteNodeFromSelection(TreeListMultiSelection selection) {
			this.selection = selection;
		}
		public override void Execute(TreeListNode node) {
			this.selection.Remove(node);
		}
	}
}
