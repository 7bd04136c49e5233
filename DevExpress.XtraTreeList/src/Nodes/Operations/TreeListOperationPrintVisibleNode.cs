/*
 * Limits printing to the expanded part of the tree. Children are visited only under expanded
 * nodes, and CanPushNode adds the expanded check on top of the base rule.
 */
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Printing;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	internal class TreeListOperationPrintVisibleNode : TreeListOperationPrintEachNode {
		internal TreeListOperationPrintVisibleNode(TreeList treeList, TreeListPrinter printer, TreeListViewInfo viewInfo, bool printTree, bool printImages) 
			: base(treeList, printer, viewInfo, printTree, printImages) {
		}
		public override bool NeedsVisitChildren(TreeListNode node) {
			return node.Expanded;
		}
		protected override bool CanPushNode(TreeListNode node) {
			return base.CanPushNode(node) && node.Expanded;
		}
	}
}
