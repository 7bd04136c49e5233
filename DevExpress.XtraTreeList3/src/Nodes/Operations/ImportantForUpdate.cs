using System;
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.XtraTreeList.Nodes.Operations {
#if XTRATREELIST3_REPEATS_OF_001 // repeats of 001's TreeListOperationFindNodeCloneByID, FindNodeByFieldVal, BoundSynchronizeNodesID; 001 is built
	/// <summary>
	/// Finds a node by ID while ignoring nodeParent and its whole subtree, so a match inside that
	/// branch is never returned.
	/// </summary>
	public class TreeListOperationFindNodeCloneByID: TreeListOperationFindNodeByID {
		TreeListNode nodeParent;
		public TreeListOperationFindNodeCloneByID(int nodeID, TreeListNode nodeParent) : base(nodeID) {
			this.nodeParent = nodeParent;
		}
		/// <summary>
		/// Returning false for nodeParent stops the walk from descending into its children.
		/// </summary>
		public override bool NeedsVisitChildren(TreeListNode node) { return node != nodeParent; }
		public override void Execute(TreeListNode node) {
			if(node != nodeParent) base.Execute(node);
		}
	}
	public class TreeListOperationFindNodeByFieldVal: TreeListOperation {
		TreeListNode node;
		object val;
		string fieldName;
		public TreeListOperationFindNodeByFieldVal(object val, string fieldName) {
			this.val = val;
			this.fieldName = fieldName;
			node = null;
		}
		public override void Execute(TreeListNode node) {
			// Equality is decided by val's own Equals override.
			if(val.Equals(node[fieldName])) this.node = node;
		}
		/// <summary>
		/// Iteration stops at the first match, so Node holds the first matching node in visit
		/// order, or null when none matches.
		/// </summary>
		public override bool CanContinueIteration(TreeListNode node) {
			return Node == null;
		}
		public TreeListNode Node { get { return node; } }
	}
	public class TreeListOperationBoundSynchronizeNodesID: TreeListOperationSynchronizeNodesID {
		int indexTo;
		public TreeListOperationBoundSynchronizeNodesID(int indexFrom, int step, int indexTo) : base(Math.Min(indexFrom, indexTo), step) {
			this.indexTo = Math.Max(indexFrom, indexTo);
			if(indexTo < indexFrom) {
				int x = indexFrom;
				indexFrom = indexTo;
				indexTo = x;
			}
		}
		public override void Execute(TreeListNode node) { 
			// Only Ids within fIndexFrom..indexTo inclusive are shifted. For example, from 3, to 5
			// and step 2 turn Ids 3, 4 and 5 into 5, 6 and 7.
			if(node.Id >= fIndexFrom && node.Id <= indexTo) node.SetId(node.Id + fStep);
		}
	}
#endif
}
namespace DevExpress.Utils.About {
	public class DXTreeListLicenseProvider: DXLicenseProvider {
		override protected int[] Product { get { return new int[] { 68, 69, 700, 720, 721 }; } }
	}
}
namespace DevExpress.XtraTreeList {
	class AssemblyInfo {
		public const string SRAssemblyUtils				 = "DevExpress.Utils3";
		public const string SRAssemblyNavBar			 = "DevExpress.XtraNavBar3";
		public const string SRAssemblyEditors			 = "DevExpress.XtraEditors3";
		public const string SRAssemblyEditorsDesign		= "DevExpress.XtraEditors3.Design";
		public const string SRAssemblyTreeListDesign	  = "DevExpress.XtraTreeList3.Design";
		public const string SRAssemblyTreeList			 = "DevExpress.XtraTreeList3";
	}
}
