namespace DevExpress.XtraTreeList.Nodes.Operations {
	//synchronizes sequence of nodes' ID. increment further nodes' IDs by step
	public class TreeListOperationSynchronizeNodesID : TreeListOperationSynchronizeID {
		protected int fIndexFrom;
		protected int fStep;

		public TreeListOperationSynchronizeNodesID(int indexFrom, int step) {
			this.fIndexFrom = indexFrom;
			this.fStep = step;
		}

		public override void Execute(TreeListNode node) {
			// Only ids strictly above indexFrom shift; e.g. from 3 with step -1, ids 4 and 5
			// become 3 and 4.
			if(node.Id > this.fIndexFrom)
				node.SetId(node.Id + this.fStep);
		}
	}

	//synchronizes sequence of nodes' ID. increment further nodes' IDs by step.
	public class TreeListOperationBoundSynchronizeNodesID : TreeListOperationSynchronizeNodesID {
		private int indexTo;

		public TreeListOperationBoundSynchronizeNodesID(int indexFrom, int step,
				int indexTo)
				: base(indexFrom, step) {
			// The bounds may come in either order, and unlike the base class the range includes
			// both ends.
			if(indexTo < indexFrom) {
				int tmp = indexFrom;
				indexFrom = indexTo;
				indexTo = tmp;
			}
			// This overwrites what the base set, since the bounds may have been swapped.
			this.fIndexFrom = indexFrom;
			this.indexTo = indexTo;
		}

		public override void Execute(TreeListNode node) {
			if(node.Id >= this.fIndexFrom && node.Id <= this.indexTo)
				node.SetId(node.Id + this.fStep);
		}
	}
}
