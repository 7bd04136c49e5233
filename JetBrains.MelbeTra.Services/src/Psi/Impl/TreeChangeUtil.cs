/*
 * Performs insertion, replacement and removal of child nodes in a syntax tree, then reports each
 * edit. Every public method first decides whether the target element is physical: physical edits
 * require write access and are reported to the manager as a text range plus replacement text,
 * while non-physical edits only invalidate the resolve cache. Nodes being inserted that are still
 * valid in a tree are first detached through DeleteChild. When the manager has a temporary change
 * in progress, a transaction describing the edit is registered before the tree is mutated.
 * DeleteChild is simply a one-node DeleteChildRange.
 */
using System.Text;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal abstract class TreeChangeUtil
	{
		/// <summary>
		/// Casts the element's manager to PsiManagerImpl; a null manager is reported through the
		/// logger's assertion.
		/// </summary>
		private static PsiManagerImpl GetManager(ITreeNode node)
		{
			PsiManagerImpl manager = (PsiManagerImpl) node.ToElement().GetManager();
			if (manager == null)
			{
				Logger.Assert(false, "PsiManager is null in write action!");
			}
			return manager;
		}

		/// <summary>
		/// Reports a physical edit as "old text in [startOffset, startOffset + length) becomes
		/// newText", e.g. inserting "x" at offset 10 gives range 10..10 with "x". Nothing is
		/// reported when the node has no containing file or the file has no project item.
		/// </summary>
		private static void Notify(ITreeNode root, int startOffset, int length, string newText)
		{
			IFile file = root.ToElement().GetContainingFile();
			if (file != null)
			{
				IProjectItem item = file.ProjectItem;
				if (item != null)
				{
					GetManager(root).CommitChangesFromPSI(item, root.ToElement(), new TextRange(startOffset, startOffset + length), newText);
				}
			}
		}

		/// <summary>
		/// Non-physical edits carry no text change, so only the manager's resolve cache is
		/// invalidated.
		/// </summary>
		private static void Notify(ITreeNode root)
		{
			ResolveUtil.InvalidateChemicalTreeCache(GetManager(root));
		}

		//==================================    AddChild    ============================================

		public static void AddChildAfter(ITreeNode anchor, params ITreeNode[] nodes)
		{
			// True for non-physical anchors; only physical edits need write access asserted.
			bool isOperationLogged = !anchor.ToElement().IsPhysical();
			if (!isOperationLogged)
			{
				JetBrains.MelbeTra.Shell.Shell.Instance.AssertWriteAccessAllowed();
			}
			// Detaching already-attached nodes first keeps each node under a single parent once it
			// is inserted.
			foreach (var node in nodes)
			{
				if (node.IsValid())
				{
					DeleteChild(node);
				}
			}
			PsiManagerImpl manager = GetManager(anchor);
			// The transaction is registered before any mutation, while the temporary change is
			// open.
			if (manager.IsTemporaryChangeInProgress)
			{
				manager.RegisterTemporaryChange(new AddNodesTransaction(nodes));
			}
			CompositeElement parent = (CompositeElement) anchor.Parent;
			if (isOperationLogged)
			{
				foreach (var node in nodes)
				{
					// Each inserted node becomes the next anchor, so the nodes end up after the
					// original anchor in array order.
					anchor = parent.AddChildAfter(node, anchor);
				}
				parent.SubTreeChanged();
				Notify(parent);
			}
			else
			{
				StringBuilder newTextBuilder = new StringBuilder();
				{
					// The insertion point is the original anchor's end, taken before anything is
					// inserted: an anchor at 20 with length 5 gives 25.
					int startOffset = anchor.GetStartOffset() + anchor.GetLength();
					foreach (var node in nodes)
					{
						anchor = parent.AddChildAfter(node, anchor);
						// The appended text of every inserted node, in order, forms newText; the
						// reported length is 0 because nothing is removed.
						anchor.GetText(newTextBuilder);
					}

					parent.SubTreeChanged();
					Notify(parent, startOffset, 0, newTextBuilder.ToString());
				}
			}
		}

		public static void AddChildBefore(ITreeNode anchor, params ITreeNode[] nodes)
		{
			bool isOperationLogged = !anchor.ToElement().IsPhysical();
			if (!isOperationLogged)
			{
				JetBrains.MelbeTra.Shell.Shell.Instance.AssertWriteAccessAllowed();
			}
			foreach (var node in nodes)
			{
				if (node.IsValid())
				{
					DeleteChild(node);
				}
			}
			PsiManagerImpl manager = GetManager(anchor);
			if (manager.IsTemporaryChangeInProgress)
			{
				manager.RegisterTemporaryChange(new AddNodesTransaction(nodes));
			}
			CompositeElement parent = (CompositeElement) anchor.Parent;
			if (isOperationLogged)
			{
				foreach (var node in nodes)
				{
					// All nodes go before the same fixed anchor, so [a, b] before X yields a b X.
					parent.AddChildBefore(node, anchor);
				}
				parent.SubTreeChanged();
				Notify(parent);
			}
			else
			{
				StringBuilder newTextBuilder = new StringBuilder();
				{
					bool firstNode = true;
					int startOffset = 0;
					ITreeNode childAdded;

					foreach (var node in nodes)
					{
						childAdded = parent.AddChildBefore(node, anchor);
						if (firstNode)
						{
							// The first inserted node's start offset, read after insertion, is
							// where the new text begins.
							startOffset = childAdded.GetStartOffset();
							firstNode = false;
						}
						childAdded.GetText(newTextBuilder);
					}

					parent.SubTreeChanged();
					Notify(parent, startOffset, 0, newTextBuilder.ToString());
				}
			}
		}

		public static void AddChild(ITreeNode root, params ITreeNode[] nodes)
		{
			bool isOperationLogged = !root.ToElement().IsPhysical();
			if (!isOperationLogged)
			{
				JetBrains.MelbeTra.Shell.Shell.Instance.AssertWriteAccessAllowed();
			}
			foreach (var node in nodes)
			{
				if (node.IsValid())
				{
					DeleteChild(node);
				}
			}
			PsiManagerImpl manager = GetManager(root);
			if (manager.IsTemporaryChangeInProgress)
			{
				manager.RegisterTemporaryChange(new AddNodesTransaction(nodes));
			}
			CompositeElement parent = (CompositeElement) root;
			if (isOperationLogged)
			{
				foreach (var node in nodes)
				{
					parent.AddChild(node);
				}
				parent.SubTreeChanged();
				Notify(root);
			}
			else
			{
				StringBuilder newTextBuilder = new StringBuilder();
				{
					bool firstNode = true;
					int startOffset = 0;
					ITreeNode childAdded;

					foreach (var node in nodes)
					{
						childAdded = parent.AddChild(node);
						if (firstNode)
						{
							// As in AddChildBefore, the first added node marks the start of the
							// inserted text.
							startOffset = childAdded.GetStartOffset();
							firstNode = false;
						}
						childAdded.GetText(newTextBuilder);
					}

					parent.SubTreeChanged();
					Notify(root, startOffset, 0, newTextBuilder.ToString());
				}
			}
		}

		//==================================     Replace     ============================================

		public static void ReplaceChildRange(ITreeNode first, ITreeNode last, params ITreeNode[] nodes)
		{
			bool isOperationLogged = !first.ToElement().IsPhysical();
			if (!isOperationLogged)
			{
				JetBrains.MelbeTra.Shell.Shell.Instance.AssertWriteAccessAllowed();
			}
			Logger.Assert(first.Parent == last.Parent);
			foreach (var node in nodes)
			{
				if (node.IsValid())
				{
					DeleteChild(node);
				}
			}
			PsiManagerImpl manager = GetManager(first);
			if (manager.IsTemporaryChangeInProgress)
			{
				System.Collections.ArrayList oldNodes = new System.Collections.ArrayList();
				// Collects the replaced siblings from first up to, but not including,
				// last.NextSibling, which may be null when last is the final child.
				for (ITreeNode cur = last.NextSibling, curNode = first; curNode != cur; curNode = curNode.NextSibling)
				{
					oldNodes.Add(curNode);
				}
				manager.RegisterTemporaryChange(new ReplaceNodesTransaction((ITreeNode[]) oldNodes.ToArray(typeof (ITreeNode)), nodes));
			}
			CompositeElement parent = (CompositeElement) first.Parent;
			if (isOperationLogged)
			{
				foreach (var node in nodes)
				{
					// New nodes are inserted before first and the old range is deleted afterwards,
					// so the new nodes take the old range's position.
					parent.AddChildBefore(node, first);
				}
				parent.DeleteChildRange(first, last);
				parent.SubTreeChanged();
				Notify(parent);
			}
			else
			{
				// Holds the total length of the replaced range, summed before any mutation: first
				// at 30 with siblings of lengths 4, 1 and 6 gives length 11, range 30..41.
				int endOffset = 0;
				for (ITreeNode cur = last.NextSibling, curNode = first; curNode != cur; curNode = curNode.NextSibling)
				{
					endOffset += curNode.GetLength();
				}
				int startOffset = first.GetStartOffset();
				{
					ITreeNode childAdded;
					StringBuilder newTextBuilder = new StringBuilder();
					foreach (var node in nodes)
					{
						childAdded = parent.AddChildBefore(node, first);
						childAdded.GetText(newTextBuilder);
					}
					parent.DeleteChildRange(first, last);
					parent.SubTreeChanged();
					Notify(parent, startOffset, endOffset, newTextBuilder.ToString());
				}
			}
		}

		//==================================     Remove     ============================================

		public static void DeleteChildRange(ITreeNode first, ITreeNode last)
		{
			bool isOperationLogged = !first.ToElement().IsPhysical();
			if (!isOperationLogged)
			{
				JetBrains.MelbeTra.Shell.Shell.Instance.AssertWriteAccessAllowed();
			}
			PsiManagerImpl manager = GetManager(first);
			if (manager.IsTemporaryChangeInProgress)
			{
				System.Collections.ArrayList oldNodes = new System.Collections.ArrayList();
				for (ITreeNode cur = last.NextSibling, curNode = first; curNode != cur; curNode = curNode.NextSibling)
				{
					oldNodes.Add(curNode);
				}
				// Records the parent, the sibling following the range and the removed nodes,
				// captured before deletion.
				manager.RegisterTemporaryChange(new DeleteNodesTransaction(first.Parent, last.NextSibling, (ITreeNode[]) oldNodes.ToArray(typeof (ITreeNode))));
			}
			CompositeElement parent = (CompositeElement) first.Parent;
			Logger.Assert(parent == last.Parent);
			if (isOperationLogged)
			{
				parent.DeleteChildRange(first, last);
				parent.SubTreeChanged();
				Notify(parent);
			}
			else
			{
				// Same range-length sum as in ReplaceChildRange; the removal is reported with
				// empty replacement text.
				int endOffset = 0;
				for (ITreeNode cur = last.NextSibling, curNode = first; curNode != cur; curNode = curNode.NextSibling)
				{
					endOffset += curNode.GetLength();
				}
				int startOffset = first.GetStartOffset();
				parent.DeleteChildRange(first, last);
				parent.SubTreeChanged();
				Notify(parent, startOffset, endOffset, "");
			}
		}

		public static void DeleteChild(ITreeNode node)
		{
			TreeChangeUtil.DeleteChildRange(node, node);
		}
	}
}
