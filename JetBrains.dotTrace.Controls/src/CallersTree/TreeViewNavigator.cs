/*
 * Finds where a function signature sits in the back-trace tree. For each node directly under the
 * root meta node, it climbs the Parent chain and builds a nested key on the way.
 */
using System.Collections;

using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.CallersTree
{
	public class TreeViewNavigator : FindProviderBase
	{
		public TreeViewNavigator(CallersTreeViewControl parent) : base(parent)
		{
		}

		protected override bool FindAndExpandNodeWhatContain(object key)
		{
			return FindAndExpandNodeWhatContainKeyWithParent((IHierarchicalNodeKey) key);
		}

		protected override ICollection FindKeysBySignatureInternal(FunctionSignature signature)
		{
			CallersTreeViewControl tree = (CallersTreeViewControl) ParentTreeViewControl;

			SnapshotMetaNode root = (SnapshotMetaNode) ((DevExpressTreeNode)tree.DevExpressTreeControl.Root).Data;

			ArrayList keys = new ArrayList();
			// Root nodes with no match on their parent chain add nothing, so the result can be
			// empty.
			foreach (SnapShotNode node in root.InnerNodes)
			{
				HierarchicalKey key = TestNode(node, signature, null);
				if (key != null) keys.Add(key);
			}
			return keys;
		}

		/// <summary>
		/// Each step wraps the previous key as context. Take a start node C with parents B then A,
		/// and search for A: the keys are C, then B over C, then A over B over C, and that last key
		/// is returned. If Parent becomes null first, the result is null.
		/// </summary>
		private HierarchicalKey TestNode(SnapShotNode node, FunctionSignature signature, HierarchicalKey context)
		{
			if (node == null) return null;
			HierarchicalKey key = HierarchicalKey.CreateNestedKey(node.Data.Signature, context);

			if (node.Data.Signature == signature) 
			{
				return key;
			}
			return TestNode(node.Parent, signature, key);
		}
	}
}
