/*
 * Mirrors an ITreeBuilder's tree into a CustomTreeView, keeping a Hashtable from each model object
 * to its TreeNode, node text in a rich text painter and images in a shared ImageList. Structure
 * events from the builder become single-node inserts, removals and row repaints. Key, click and
 * selection events from the view are passed, with the selected node's Tag, to an optional
 * INodeActionHandler. Selection flows both ways: view selections can set the builder's
 * SelectedNode, and the builder's SelectionChanged selects the matching TreeNode. Inserting a node
 * needs its parent already mapped, which the pre-order walk in AddNodeWithSubtree provides.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Shell;
using JetBrains.UI.Components.CustomTreeView;

using JetBrains.UI.Components.RichTextTreeView;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.UI.PopupManager;

namespace JetBrains.MelbeTra.UI
{
    public partial class CustomTreeViewBuilder
    {
        /// <summary>
        /// Source of the tree: its TreeStructure supplies parents, children and sibling positions,
        /// and its SelectedNode is kept in step with the view's selection.
        /// </summary>
        private readonly ITreeBuilder myBuilder;
        private readonly CustomTreeView myTreeView;
        private readonly INodeViewProvider myNodeViewProvider;
        private readonly INodeActionHandler myNodeActionHandler;
        /// <summary>
        /// Maps each model object to the TreeNode built for it; AddNode needs the parent's entry
        /// already present, and Hashtable.Add throws if the same object is added twice.
        /// </summary>
        private readonly Hashtable myTreeNodes;
        private readonly RichTextNodePainter myNodePainter;
        private readonly ImageList myImageList;
        /// <summary>
        /// Caches the ImageList index for each source Image, so an image shared by many nodes is
        /// extended and added to the list only once.
        /// </summary>
        private readonly Hashtable myImageIndexMap;
        /// <summary>
        /// Current ImageList image size, replaced whenever an added image is wider or taller.
        /// </summary>
        private Size myImageSize;

        public ITreeBuilder Builder 
        {
            get
            {
                return myBuilder;
            }
        }

        public CustomTreeView TreeView
        {
            get
            {
                return myTreeView;
            }
        }

        public INodeViewProvider NodeViewProvider
        {
            get
            {
                return myNodeViewProvider;
            }
        }

        public CustomTreeViewBuilder(ITreeBuilder builder, CustomTreeView treeView,
            INodeViewProvider nodeViewProvider, INodeActionHandler nodeActionHandler) : this(builder, treeView, nodeViewProvider, nodeActionHandler, new Size(16, 16))
        {
        }

        /// <summary>
        /// With a null action handler, the input and selection handlers below forward nothing, and
        /// only their Enter handling still acts.
        /// </summary>
        public CustomTreeViewBuilder(ITreeBuilder builder, CustomTreeView treeView,
            INodeViewProvider nodeViewProvider) : this(builder, treeView, nodeViewProvider, null)
        {
        }

        /// <summary>
        /// Removes this object's handlers from six tree view events and two builder events;
        /// TreeNodes already built stay in the view and in myTreeNodes.
        /// </summary>
        public void Detach()
        {
            myTreeView.KeyDown -= new KeyEventHandler(OnKeyDown);
            myTreeView.KeyUp -= new KeyEventHandler(OnKeyUp);
            myTreeView.KeyPress -= new KeyPressEventHandler(OnKeyPress);

            myTreeView.Click -= new EventHandler(OnClick);
            myTreeView.DoubleClick -= new EventHandler(OnDoubleClick);
            myTreeView.AfterSelect -= new TreeViewEventHandler(OnAfterSelection);

            myBuilder.TreeStructureChanged -= new TreeStructureChangedEventHandler(OnTreeStructureChanged);
            myBuilder.SelectionChanged -= new EventHandler(OnSelectionChanged);
        }

        /// <summary>
        /// Adds the node and then, recursively, its descendants in pre-order, so each parent is in
        /// myTreeNodes before its children are inserted.
        /// </summary>
        private void AddNodeWithSubtree( object node )
		{
			AddNode( node );

			foreach( object child in myBuilder.TreeStructure.GetChildren( node ) )
				AddNodeWithSubtree( child );
		}

        private void AddNode( object node )
		{
            NodeView nodeView = myNodeViewProvider.GetNodeView( node );
            TreeNode treeNode = new TreeNode();
            treeNode.Tag = node;
            // A null image gives index -1, and the same index is used for the selected state.
            treeNode.ImageIndex = GetImageIndex( nodeView.Image );
            treeNode.SelectedImageIndex = GetImageIndex( nodeView.Image );

			object parent = myBuilder.TreeStructure.GetParent( node );
			if ( parent != null)
			{
				TreeNode parentTreeNode = (TreeNode) myTreeNodes[ parent ];
				// Inserting at the builder's sibling index keeps the view's order equal to the
				// structure's, provided earlier siblings are already in place, as the ordered walk
				// in AddNodeWithSubtree ensures.
				parentTreeNode.Nodes.Insert( myBuilder.TreeStructure.GetNodeIndex( node ), treeNode );
			}
			else
			{
                myTreeView.Nodes.Insert( myBuilder.TreeStructure.GetNodeIndex( node ), treeNode );
			}
            // Node text is held by the painter; TreeNode.Text is left empty here.
            myNodePainter.Add( treeNode, nodeView.Text );
			myTreeNodes.Add( node, treeNode );
		}

        private void RemoveNode( object node )
		{
            // The parent is read from the builder, so the builder must still report it when the
            // removal is handled; a null parent means a top-level node in the view's own
            // collection.
            object parent = myBuilder.TreeStructure.GetParent(node);

            TreeNode parentTreeNode = parent == null ? null : (TreeNode)myTreeNodes[parent];
            TreeNode treeNode = (TreeNode) myTreeNodes[ node ];
			
			if ( parentTreeNode != null )
				parentTreeNode.Nodes.Remove( treeNode );
			else
                myTreeView.Nodes.Remove(treeNode);

            myTreeNodes.Remove(node);
            myNodePainter.Remove( treeNode );
		}

        private void UpdateNode( object node )
		{
            // Updates are skipped once the view is disposed, and for objects that have no
            // TreeNode.
            if (myTreeView.IsDisposed)
                return;

            TreeNode treeNode = (TreeNode)myTreeNodes[node];
            if ( treeNode == null )
                return;
                
            NodeView nodeView = myNodeViewProvider.GetNodeView( node );
            myNodePainter[ treeNode ] = nodeView.Text;

			treeNode.ImageIndex = GetImageIndex( nodeView.Image );
			treeNode.SelectedImageIndex = GetImageIndex( nodeView.Image );

			// Only visible nodes are repainted: the strip starts at the node's bounds and spans
			// the full client width, and Update paints it at once instead of waiting for the next
			// paint message.
			if ( treeNode.IsVisible )
			{
                Rectangle updateRectangle = new Rectangle(
                    treeNode.Bounds.Location, 
                    new Size(myTreeView.ClientSize.Width, treeNode.Bounds.Height)
                    );
				myTreeView.Invalidate( updateRectangle );
				myTreeView.Update();
			}
		}

        /// <summary>
        /// Returns -1 for no image or the cached index for an image seen before; otherwise it adds
        /// the ExtendToTypicalSize result to the list and caches its position under the original
        /// image. Example: with three images already listed, a new one gets index 3, and later
        /// calls with that same Image return 3.
        /// </summary>
        private int GetImageIndex( Image image )
        {
            if ( image == null )
                return -1;
                
            if ( myImageIndexMap[ image ] != null )
                return (int) myImageIndexMap[ image ];
                
            Image icon16x16 = Shell.Shell.Instance.ModelIconsManager.ExtendToTypicalSize( image );

            try
            {
                myImageList.Images.Add( icon16x16 );
            }
            catch (Exception e)
            {
                // A failed add is rethrown with the image and the list's current count in the
                // message, and the original exception is kept as the inner one.
                throw new ApplicationException(string.Format("Image: {0}, imagescount: {1}", icon16x16, myImageList.Images.Count), e);
            }

            // update image size if new one exceeds current size
            if ( myImageSize.Width < icon16x16.Width || myImageSize.Height < icon16x16.Height )
            {
                // Both dimensions come from the new image, so a 16 by 16 list given a 20 by 12
                // image becomes 20 by 12.
                myImageSize = icon16x16.Size;
                myImageList.ImageSize = myImageSize;
            }
            
            int imageIndex = myImageList.Images.Count - 1;
            myImageIndexMap.Add( image, imageIndex );
            return imageIndex;
        }

        private void OnTreeStructureChanged( object sender, TreeStructureChangedEventArgs e )
        {
            // NodeAdded inserts just that node, not its descendants; any other change kind is
            // ignored.
            switch ( e.Change )
            {
                case TreeStructureChange.NodeAdded:
                    AddNode( e.Node );
                    break;
                
                case TreeStructureChange.NodeRemoved:
                    RemoveNode( e.Node );
                    break;

                case TreeStructureChange.NodeChanged:
                    UpdateNode( e.Node );
                    break;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (myNodeActionHandler != null && myTreeView.SelectedNode != null)
                myNodeActionHandler.OnKeyDown(myTreeView.SelectedNode.Tag, sender, e);

            // Enter is marked handled after forwarding, whatever the action handler did with it.
            if( e.KeyCode == Keys.Enter )
                e.Handled = true;
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (myNodeActionHandler != null && myTreeView.SelectedNode != null)
                myNodeActionHandler.OnKeyUp(myTreeView.SelectedNode.Tag, sender, e);
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (myNodeActionHandler != null && myTreeView.SelectedNode != null)
                myNodeActionHandler.OnKeyPress(myTreeView.SelectedNode.Tag, sender, e);

            // A carriage return expands or collapses the selected node and is marked handled, so
            // Enter both reaches the action handler and toggles the node.
            if (e.KeyChar == '\r')
            {
                if (myTreeView.SelectedNode != null)
                    myTreeView.SelectedNode.Toggle();

                e.Handled = true;
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            // Click and double-click act on the selected node, not on whatever lies under the
            // cursor, and are forwarded only when there is a handler and the node has a Tag.
            if ( myNodeActionHandler != null && myTreeView.SelectedNode != null && myTreeView.SelectedNode.Tag != null )
                myNodeActionHandler.OnClick(myTreeView.SelectedNode.Tag, sender, e);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            if ( myNodeActionHandler != null && myTreeView.SelectedNode != null && myTreeView.SelectedNode.Tag != null )
                myNodeActionHandler.OnDoubleClick(myTreeView.SelectedNode.Tag, sender, e);
        }

        private void OnAfterSelection(object sender, TreeViewEventArgs e)
        {
            if ( myNodeActionHandler != null && myTreeView.SelectedNode != null && myTreeView.SelectedNode.Tag != null )
            {
                myNodeActionHandler.OnSelected(myTreeView.SelectedNode.Tag, sender, e);
                // The builder's selection is set only inside this guard, so with no action
                // handler, view selections do not reach the builder.
                myBuilder.SelectedNode = myTreeView.SelectedNode.Tag;
            }
        }

        public object GetNodeObject( TreeNode node )
        {
            // A null node fails the assertion but still yields null; a node from another tree
            // view, or from none, raises ArgumentOutOfRangeException.
            Util.Logger.Assert(node != null);
                
            if (node == null)
                return null;
            
            if ( node.TreeView == myTreeView )
                return node.Tag;
            
            throw new ArgumentOutOfRangeException("The specified node doesn't belong to the built tree view");
        }

        public TreeNode GetTreeNode(object node)
        {
            // Returns null for an object that has no TreeNode.
            return myTreeNodes[node] as TreeNode;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // A null builder selection, or an object with no TreeNode, clears the view's
            // selection.
            object selectedNode = myBuilder.SelectedNode;
            TreeNode selectedTreeNode = null;
            if (selectedNode != null)
                selectedTreeNode = (TreeNode)myTreeNodes[selectedNode];

            myTreeView.SelectedNode = selectedTreeNode;
        }
    }
}
