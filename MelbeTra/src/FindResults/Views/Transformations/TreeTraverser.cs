/*
 * Walks the base builder's tree in depth-first pre-order to move a selection to the next or
 * previous occurrence node, without changing the tree. The selection is kept here and is never
 * pushed to the base builder. Tree changes are re-raised from this object. If no occurrence is
 * found in the chosen direction, the old selection is restored and no event is raised.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.UI;
using MelbeTra.FindResults.Views.Nodes;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra.FindResults.Views.Transformations
{
	public class TreeTraverser : ITreeStructureTransformation
	{
		private ITreeBuilder myBuilder;

		/// <summary>
		/// Current position of the walk; null means nothing is selected yet.
		/// </summary>
		private object mySelectedNode;

		public TreeTraverser(ITreeBuilder builder)
		{
			myBuilder = builder;
			// Takes the base builder's selection at construction time; later selection changes in
			// the base builder are not followed.
			mySelectedNode = myBuilder.SelectedNode;
			myBuilder.TreeStructureChanged += new TreeStructureChangedEventHandler(OnTreeStructureChanged);
		}

		public void MoveToNextOccurence()
		{
			object oldNode = mySelectedNode;
			// Steps one node at a time until an occurrence node is reached or the walk runs off
			// the end.
			do
			{
				if (!MoveNext() )
				{
					mySelectedNode = null;
					break;
				}
			} while(! IsOccurenceNode(mySelectedNode));

			if (mySelectedNode != null)
			{
				InvokeSelectionChanged();
			}
			else
			{
				mySelectedNode = oldNode;
			}
		}

		public void MoveToPreviousOccurence()
		{
			object oldNode = mySelectedNode;
			do
			{
				// Steps backwards in the same way, restoring the old selection if no earlier
				// occurrence exists.
				if (! MovePrev())
				{
					mySelectedNode = null;
					break;
				}
			} while(! IsOccurenceNode(mySelectedNode) );

			if (mySelectedNode != null)
			{
				InvokeSelectionChanged();
			}
			else
			{
				mySelectedNode = oldNode;
			}
		}

		#region ITreeStructureTransformation Members
		public ITreeBuilder BaseBuilder
		{
			get
			{
				return myBuilder;
			}
		}

		public bool Enabled
		{
			get
			{
				// Always enabled; the setter ignores the value.
				return true;
			}
			set
			{
			}
		}
		#endregion

		#region ITreeBuilder Members
		public TreeStructure TreeStructure
		{
			get
			{
				return myBuilder.TreeStructure;
			}
		}

		public object SelectedNode
		{
			get
			{
				return mySelectedNode;
			}
			set
			{
				mySelectedNode = value;
				InvokeSelectionChanged();
			}
		}

		public event TreeStructureChangedEventHandler TreeStructureChanged;

		public event EventHandler SelectionChanged;

		private void InvokeSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		private void OnTreeStructureChanged(object sender, TreeStructureChangedEventArgs e)
		{
			if (TreeStructureChanged != null)
				TreeStructureChanged(this, e);
		}
		#endregion

		private bool MoveNext()
		{
			// With nothing selected, the walk starts at the first root, or fails on an empty tree.
			if (mySelectedNode == null)
			{
				ArrayList children = new ArrayList(myBuilder.TreeStructure.GetRoots());
				if (children.Count > 0)
				{
					mySelectedNode = children[0];
					return true;
				}
				return false;
			}
			
			// Pre-order: a node with children steps into its first child.
			var list = myBuilder.TreeStructure.GetChildren(mySelectedNode);
			if (list.Count > 0)
			{
				mySelectedNode = list[0];
				return true;
			}

			object parent = mySelectedNode;
			
			// Example: with roots A(B, C) and D, moving from C finds no child and no next sibling,
			// climbs to A, and returns A's next sibling D.
			object node = GetNextNode(mySelectedNode);
			while(node == null && myBuilder.TreeStructure.GetParent(parent) != null)
			{
				parent = myBuilder.TreeStructure.GetParent(parent);
				node = GetNextNode(parent);
			}

			if (node != null)
			{
				mySelectedNode = node;
				return true;
			}
			else
				return false;
		}

		private bool MovePrev()
		{
			if (mySelectedNode == null)
			{
				// With nothing selected there is no previous node, so a backward walk does not
				// start from the end.
				return false;
			}
			
			object currentNode = mySelectedNode;
			
			// Example: with roots A(B, C) and D, moving back from D takes its previous sibling A
			// and descends through last children to C.
			object node = GetPrevNode(currentNode);
			if (node != null)
			{
				currentNode = node;
				var list = myBuilder.TreeStructure.GetChildren(currentNode);
				while(list.Count > 0)
				{
					currentNode = list[list.Count-1];
					list = myBuilder.TreeStructure.GetChildren(currentNode);
				}

				mySelectedNode = currentNode;
				return true;
			}
			
			// A first child steps back to its parent.
			if (myBuilder.TreeStructure.GetParent(currentNode) != null)
			{
				mySelectedNode = myBuilder.TreeStructure.GetParent(currentNode);
				return true;
			}			
			return false;
		}


		private object GetNextNode(object node)
		{
			object parent = myBuilder.TreeStructure.GetParent(node);
			IList list = null;
			if (parent == null)
			{
				list = myBuilder.TreeStructure.GetRoots();	
			}
			else
			{
				list = myBuilder.TreeStructure.GetChildren(parent);
			}
			for(int i = 0; i < list.Count; i++)
			{
				// Matches by reference; if the node is the last sibling or is not found, the
				// result is null.
				if (list[i] == node)
				{
					if (i < list.Count - 1)
						return list[i + 1];
					else
						return null;
				}
			}
			return null;
		}

		private object GetPrevNode(object node)
		{
			object parent = myBuilder.TreeStructure.GetParent(node);
			IList list = null;
			if (parent == null)
			{
				list = myBuilder.TreeStructure.GetRoots();	
			}
			else
			{
				list = myBuilder.TreeStructure.GetChildren(parent);
			}
			for(int i = 0; i < list.Count; i++)
			{
				if (list[i] == node)
				{
					if (i > 0)
						return list[i - 1];
					else
						return null;
				}
			}
			return null;
		}

		private bool IsOccurenceNode(object node)
		{
			if (node is IOccurenceNode)
				return true;

			if (node is CompositeOccurenceNode)
				return true;

			// Grouping SmartElementNodes are passed over; only non-grouping ones count as
			// occurrences.
			if (node is SmartElementNode && !((SmartElementNode) node).IsGrouping)
				return true;

			return false;
		}


	}
}
