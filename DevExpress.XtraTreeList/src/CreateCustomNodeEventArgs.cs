/*
 * Event data that lets a handler supply its own node object for a given ID and owning collection;
 * Node stays null until the handler sets it.
 */
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CreateCustomNodeEventArgs : EventArgs	{
		TreeListNode node;
		int nodeID;
		TreeListNodes owner;
		public CreateCustomNodeEventArgs(int nodeID, TreeListNodes owner) {
			this.nodeID = nodeID;	
			this.owner = owner;
		}
		public int NodeID { get { return nodeID; } }
		public TreeListNodes Owner { get { return owner; } }
		public TreeListNode Node { get { return node; } set { node = value; } }
	}
}
