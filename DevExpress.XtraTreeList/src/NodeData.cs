/*
 * Pairs a node's expanded flag with an arbitrary data object.
 */
namespace DevExpress.XtraTreeList {
	internal class NodeData {
		internal bool expanded;
		internal object data;
		internal NodeData(bool expanded, object data) {
			this.expanded = expanded;
			this.data = data;
		}
	}
}
