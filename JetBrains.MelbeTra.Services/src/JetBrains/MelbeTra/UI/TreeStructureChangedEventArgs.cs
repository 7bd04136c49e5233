/*
 * Carries one tree edit to TreeStructureChanged listeners: the affected node object and the kind
 * of change, such as NodeAdded, NodeRemoved or NodeChanged.
 */
using System;

namespace JetBrains.MelbeTra.UI
{
	public class TreeStructureChangedEventArgs : EventArgs
	{
		private TreeStructureChange myChange;
		private object myNode;

		public TreeStructureChange Change
		{
			get
			{
				return myChange;
			}
		}

		public object Node
		{
			get
			{
				return myNode;
			}
		}

		public TreeStructureChangedEventArgs( object node, TreeStructureChange change )
		{
			myNode = node;
			myChange = change;
		}
	}
}
