/*
 * Builds its own tree from a base builder's tree and counts occurrences for a summary. The tree
 * has two top-level nodes: a "Targets" node holding the search targets, and a root node under
 * which the base builder's nodes are copied. Each occurrence added or removed updates the root
 * node's Usages, and its Files count of distinct locations. Base builder events pass through
 * OnTreeStructureChanged, which updates the copy and counts and then re-raises them from this
 * object. Selection is shared both ways with the base builder, and a flag stops the echo.
 */
using System;
using System.Collections;
using EnvDTE;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.UI;
using MelbeTra.FindResults.Views.Nodes;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra.FindResults.Views.Transformations
{
	public class SummaryTransformation : ITreeStructureTransformation, IDisposable
	{
		private ITreeBuilder myBuilder;

		private PermanentTreeStructure myTreeStructure;

		private RootNode myRootNode;

		private TextNode myTargetsNode;

		private object mySelection;

		/// <summary>
		/// Target nodes in the order they were added; AreTargetsValid checks each of them.
		/// </summary>
		private ArrayList myTargetNodes = new ArrayList();

		private bool myIsEnabled = true;

		/// <summary>
		/// Maps an occurrence's Location to the number of occurrence nodes with that location; a
		/// key exists only while its count is above zero.
		/// </summary>
		private Hashtable myFiles = new Hashtable();

		/// <summary>
		/// Maps FileNode.File to its FileNode, filled and emptied as file nodes enter and leave the
		/// tree.
		/// </summary>
		private Hashtable myFileNodes = new Hashtable();

		/// <summary>
		/// True only while the SelectedNode setter pushes a value into the base builder, so the
		/// base builder's echoed SelectionChanged is not taken back in.
		/// </summary>
		private bool myIgnoreSelectionChanged = false;

		public SummaryTransformation(ITreeBuilder builder, ISearch search)
		{
			myBuilder = builder;
			myTreeStructure = new PermanentTreeStructure();
			myRootNode = new RootNode();
			myTargetsNode = new TextNode("Targets");

			// The Targets node is added first, so it comes before the root node among the
			// top-level nodes.
			myTreeStructure.Add(null, myTargetsNode);
			myTreeStructure.Add(null, myRootNode);

			// Copies the base builder's current tree under the root node and counts its
			// occurrences; later changes arrive through OnTreeStructureChanged.
			foreach(var obj in myBuilder.TreeStructure.GetRoots())
				AddNodeWithSubnodes( myRootNode, obj);

			foreach(Psi.IElementPointer pointer in search.SearchTargets)
			{
				SmartElementNode node = new SmartElementNode(pointer);
				
				node.IsTarget = true;
				myTreeStructure.Add(myTargetsNode, node);
				myTargetNodes.Add(node);
				// A change in a target node raises TargetsChanged and a content change for that
				// node.
				node.Changed += new EventHandler(OnNodeChanged);
			}

			myBuilder.TreeStructureChanged += new TreeStructureChangedEventHandler(OnTreeStructureChanged);
			myBuilder.SelectionChanged += new EventHandler(OnSelectionChanged);
			mySelection = null;
		}

		#region ITreeStructureTransformation Members
		public ITreeBuilder BaseBuilder
		{
			get
			{
				return myBuilder;
			}
		}

		public event EventHandler TargetsChanged;

		public object RootNode
		{
			get
			{
				return myRootNode;
			}
		}

		public object TargetsNode
		{
			get
			{
				return myTargetsNode;
			}
		}

		public bool Enabled
		{
			get
			{
				return myIsEnabled;
			}
			set
			{
				myIsEnabled = value;
			}
		}

		public bool AreTargetsValid
		{
			get
			{
				// An empty target list counts as valid; a single target whose declared element is
				// null makes the whole set invalid.
				foreach(SmartElementNode node in myTargetNodes)
					if (node.Element.DeclaredElement == null)
						return false;
				return true;
			}
		}

		#endregion

		#region ITreeBuilder Members

		public TreeStructure TreeStructure
		{
			get
			{
				return myTreeStructure;
			}
		}

		public object SelectedNode
		{
			get
			{
				return mySelection;
			}
			set
			{
				mySelection = value;
				// The root node, the Targets node and the target nodes exist only in this
				// structure, so they stay local and are not passed to the base builder.
				if (mySelection != myRootNode && mySelection != myTargetsNode && myTreeStructure.GetParent(mySelection) != myTargetsNode)
				{
					myIgnoreSelectionChanged = true;
					myBuilder.SelectedNode = mySelection;
					myIgnoreSelectionChanged = false;
				}
				// Raised in every case, whether or not the base builder was updated.
				InvokeSelectionChanged();
			}
		}

		public event TreeStructureChangedEventHandler TreeStructureChanged;

		public event EventHandler SelectionChanged;

		#endregion

		private void HandleNewNode(object node)
		{
			if (node is FileNode)
			{
				FileNode fileNode = (FileNode) node;
				// Hashtable.Add throws if a FileNode with the same File is already registered.
				myFileNodes.Add(fileNode.File, node);
				if (myFiles[fileNode.File] != null)
				{
					int count = (int) myFiles[fileNode.File];
				}
			}

			// Example: two occurrences in "a.cs" and one in "b.cs" give Usages 3, Files 2, and
			// myFiles holding a.cs→2 and b.cs→1.
			if (node is IOccurenceNode)
			{
				myRootNode.Usages ++;

				string location = ((IOccurenceNode) node).Location;
				
				if (!myFiles.Contains(location))
				{
					myFiles.Add(location, 1);
					myRootNode.Files ++;
				}
				else
				{
					int oldCount = (int) myFiles[location];
					myFiles[location] = oldCount + 1;
				}
				if (myFileNodes[location] != null)
				{
					FileNode fileNode = (FileNode) myFileNodes[location];
				}
				// Listeners are told that the root node's content changed, so the new counts can
				// be shown.
				InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(myRootNode, TreeStructureChange.NodeContentChanged));
			}		
		}

		private void HandleRemoveNode(object node)
		{
			if (node is FileNode)
				myFileNodes.Remove(((FileNode) node).File);

			if (node is IOccurenceNode)
			{
				myRootNode.Usages --;

				string location = ((IOccurenceNode)node).Location;
				// Example: a location at count 2 drops to 1 and stays; at count 1 it drops to 0,
				// so the key is removed and Files goes down by one.
				if (myFiles.Contains(location))
				{
					int oldCount = (int)myFiles[location];
					myFiles[location] = oldCount - 1;
					if ((int)myFiles[location] == 0)
					{
						myFiles.Remove(location);

						myRootNode.Files --;
					}
				}

				InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(myRootNode, TreeStructureChange.NodeContentChanged));
			}						
		}
		/// <summary>
		/// Depth-first, each node is added and counted before its children, so a child's parent is
		/// already in the local structure when the child is added.
		/// </summary>
		private void AddNodeWithSubnodes(object parent, object node)
		{
			myTreeStructure.Add(parent, node);

			HandleNewNode(node);

			foreach(var obj in myBuilder.TreeStructure.GetChildren(node))
			{
				AddNodeWithSubnodes(node, obj);
			}
		}

		#region builder events handlers

		private void OnTreeStructureChanged(object sender, TreeStructureChangedEventArgs e)
		{
			// When disabled, base events are re-raised unchanged, and neither the local structure
			// nor the counts are updated.
			if (!myIsEnabled)
			{
				InvokeTreeStructureChanged(e);
				return;
			}

			switch(e.Change)
			{
				case TreeStructureChange.NodeAdded:
					AddNode(e.Node);
					break;
				case TreeStructureChange.NodeRemoved:
					RemoveNode(e.Node);
					break;
				case TreeStructureChange.NodeContentChanged:
					UpdateNode(e.Node);
					break;								
			}
		}
		
		private void AddNode(object node)
		{
			// A base root has no parent there, so it is placed under this root node instead.
			object parent = myBuilder.TreeStructure.GetParent(node);
			if (parent == null)			
				parent = myRootNode;
			
			// Takes the node's index from the base structure, so sibling order matches the base
			// tree.
			myTreeStructure.Add(parent, node, myBuilder.TreeStructure.GetNodeIndex(node));

			HandleNewNode(node);

			InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NodeAdded));
		}

		private void RemoveNode(object node)
		{
			object parent = myBuilder.TreeStructure.GetParent(node);
			if (parent == null)			
				parent = myRootNode;
			
			// The event is raised before removal, so listeners can still find the node and its
			// parent in this structure while they handle it.
			InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NodeRemoved));

			myTreeStructure.Remove(parent, node);
			HandleRemoveNode(node);
		}
	
		private void UpdateNode(object node)
		{
			InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NodeContentChanged));
		}

		#endregion

		#region private methods

		private void InvokeTreeStructureChanged(TreeStructureChangedEventArgs e)
		{
			if (TreeStructureChanged != null)
				TreeStructureChanged(this, e);
		}

		private void InvokeSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (myIgnoreSelectionChanged)
				return;

			// A selection made in the base builder is taken over and raised again with this object
			// as sender.
			mySelection = myBuilder.SelectedNode;
			InvokeSelectionChanged();

		}

		private void OnNodeChanged(object sender,  EventArgs e)
		{
			if (TargetsChanged != null)
				TargetsChanged(this, EventArgs.Empty);
			InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(sender, TreeStructureChange.NodeContentChanged));
		}

		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Disposes each target node held under the Targets node.
			foreach(SmartElementNode node in myTreeStructure.GetChildren(myTargetsNode))			
			{
				node.Dispose();
			}
		}
		#endregion
	}
}
