/*
 * Declares a container of marked tree nodes: a change event, navigation to a node, the marked set
 * and the tree root.
 */
using JetBrains.DataStructures;
using System;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.TreeMarker
{
	public interface IDevExpressMarkedNodeContainer
	{
		event EventHandler MarkedNodesChanged;
		void  NavigateToNode(DevExpressTreeNode node);
		HashSet GetMarkedNodes();
		
		DevExpressTreeNode Root { get; }
	}
}
