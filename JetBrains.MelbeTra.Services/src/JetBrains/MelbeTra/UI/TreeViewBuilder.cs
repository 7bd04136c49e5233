/*
 * Mirrors a TreeStructure into a WinForms TreeView. UpdateFromRoot records each element's visible,
 * expanded and selected state, rebuilds every node from GetRoots and GetChildren, and reapplies
 * the state to the new node of the same element. Each node's Tag holds the NodeDescriptor made for
 * its element, which supplies the text, color and images. Images join the view's ImageList on
 * first use, and the expand and collapse handlers swap them.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI
{
	public class TreeViewBuilder
	{
		private TreeView myViewToBuild;
		private TreeStructure myTreeStructure;
		/// <summary>
		/// Maps each element to its current node. It is cleared on every rebuild, and a repeated
		/// element keeps the last node made for it.
		/// </summary>
		private Hashtable myElementToNodeMap = new Hashtable();
		/// <summary>
		/// Indexes are handed out as the map's count, 0, 1, 2 and so on. These match ImageList
		/// positions only while images reach the list through AddNewImage alone. The map is never
		/// cleared.
		/// </summary>
		private Hashtable myImageToImageIndexMap = new Hashtable();

		public TreeViewBuilder(TreeView viewToBuild, TreeStructure treeStructure)
		{
			myViewToBuild = viewToBuild;
			myTreeStructure = treeStructure;
			myViewToBuild.BeforeCollapse += new TreeViewCancelEventHandler(myViewToBuild_BeforeCollapse);
			myViewToBuild.BeforeExpand += new TreeViewCancelEventHandler(myViewToBuild_BeforeExpand);
			myViewToBuild.BeforeSelect += new TreeViewCancelEventHandler(myViewToBuild_BeforeSelect);
		}

		public TreeView TreeView
		{
			get {return myViewToBuild;}
		}

		private int GetIndexByImage(Image img)
		{
			// Null means no image and gives -1.
			if (img == null)
				return -1;
			if (myImageToImageIndexMap.ContainsKey(img))
				return (int) myImageToImageIndexMap[img];
			return AddNewImage(img);
		}

		private void RegisterImage(Image img)
		{
			// Adds the image to the list ahead of time without assigning it to any node.
			GetIndexByImage(img);
		}

		private int AddNewImage(Image img)
		{
			int index = myImageToImageIndexMap.Count;
			myImageToImageIndexMap[img] = index;
			if (myViewToBuild.ImageList == null)
				myViewToBuild.ImageList = new ImageList();
			myViewToBuild.ImageList.Images.Add(img);
			return index;
		}

		public object GetElementByNode(TreeNode node)
		{
			// Nodes made for a null element carry no descriptor, so null is returned for them.
			NodeDescriptor descriptor = node.Tag as NodeDescriptor;
			if (descriptor != null)
				return descriptor.Element;
			return null;
		}

		public TreeNode GetNodeByElement(object element)
		{
			// Returns null for an element not built in the last rebuild; a null element throws
			// ArgumentNullException.
			return (TreeNode) myElementToNodeMap[element];
		}

		private void FillTreeNode(TreeNode node)
		{
			NodeDescriptor descriptor = (NodeDescriptor) node.Tag;
			node.Text = descriptor.Text;
			if (descriptor.ExpandedImage != null)
				RegisterImage(descriptor.ExpandedImage);
			if (descriptor.CollapsedImage != null)
				node.ImageIndex = GetIndexByImage(descriptor.CollapsedImage);
			node.ForeColor = descriptor.Color;
		}

		private TreeNode CreateTreeNodeFromElement(object element, TreeNode parent)
		{
			// A null element gets a node with no Tag that is never put in the map.
			if (element == null)
				return new TreeNode("null");
			NodeDescriptor descriptor = myTreeStructure.CreateDescriptor(element, parent == null ? null : (NodeDescriptor) parent.Tag);
			TreeNode node = new TreeNode();
			node.Tag = descriptor;
			myElementToNodeMap[element] = node;
			FillTreeNode(node);
			return node;
		}

		private void UpdateChildren(TreeNode parent, TreeNodeCollection children, IEnumerable childElements)
		{
			children.Clear();
			foreach (object childElement in childElements)
			{
				TreeNode childNode = UpdateNode(parent, childElement);
				children.Add(childNode);
			}
		}

		private TreeNode UpdateNode(TreeNode parent, object element)
		{
			// UpdateNode returns a plain "null" node with no children for a null element.
			if (element == null)
				return CreateTreeNodeFromElement(element, parent);
			// The whole subtree is built now, collapsed branches included, recursing once per
			// level of depth.
			TreeNode node = CreateTreeNodeFromElement(element, parent);
			UpdateChildren(node, node.Nodes, myTreeStructure.GetChildren(element));
			return node;
		}

		private void CollectState(TreeNodeCollection nodes, Hashtable elementStates)
		{
			foreach (TreeNode node in nodes)
			{
				// A null Tag casts to null, so nodes made for null elements store no state.
				NodeDescriptor descriptor = (NodeDescriptor) node.Tag;
				if (descriptor != null)
					elementStates[descriptor.Element] = new ElementViewState(node.IsVisible, node.IsExpanded, node.IsSelected);
				// Collapsed branches are visited too, so expanded state inside them survives a
				// rebuild.
				CollectState(node.Nodes, elementStates);
			}
		}

		private void RestoreState(Hashtable elementStates)
		{
			foreach (DictionaryEntry entry in elementStates)
			{
				object element = entry.Key;
				ElementViewState state = (ElementViewState) entry.Value;
				TreeNode node = GetNodeByElement(element);
				if (node == null)
					continue;
				if (state.myIsSelected)
					myViewToBuild.SelectedNode = node;
				if (state.myIsExpanded)
					node.Expand();
				if (state.myIsVisible)
					node.EnsureVisible();
			}
		}

		public void UpdateFromRoot()
		{
			Hashtable elementStates = new Hashtable();
			// State must be read before the old nodes are dropped. It is keyed by element because
			// the new nodes are different objects.
			CollectState(myViewToBuild.Nodes, elementStates);
			// The map is cleared first so that the restore step finds only new nodes.
			myElementToNodeMap.Clear();
			// BeginUpdate and EndUpdate keep the view from repainting through the rebuild and
			// restore.
			myViewToBuild.BeginUpdate();
			UpdateChildren(null, myViewToBuild.Nodes, myTreeStructure.GetRoots());
			RestoreState(elementStates);
			myViewToBuild.EndUpdate();
		}

		private void myViewToBuild_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			NodeDescriptor descriptor = (NodeDescriptor) e.Node.Tag;
			if (descriptor.CollapsedImage != null)
			{
				e.Node.ImageIndex = GetIndexByImage(descriptor.CollapsedImage);
				// The selected image is kept equal to the normal one, so the icon does not change
				// when the node is selected.
				e.Node.SelectedImageIndex = e.Node.ImageIndex;
			}
		}

		private void myViewToBuild_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			NodeDescriptor descriptor = (NodeDescriptor) e.Node.Tag;
			if (descriptor.ExpandedImage != null)
			{
				e.Node.ImageIndex = GetIndexByImage(descriptor.ExpandedImage);
				e.Node.SelectedImageIndex = e.Node.ImageIndex;
			}
		}

		private void myViewToBuild_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			e.Node.SelectedImageIndex = e.Node.ImageIndex;
		}

		private struct ElementViewState
		{
			public bool myIsVisible;
			public bool myIsExpanded;
			public bool myIsSelected;

			public ElementViewState(bool isVisible, bool isExpanded, bool isSelected)
			{
				myIsVisible = isVisible;
				myIsExpanded = isExpanded;
				myIsSelected = isSelected;
			}
		}
	}
}
