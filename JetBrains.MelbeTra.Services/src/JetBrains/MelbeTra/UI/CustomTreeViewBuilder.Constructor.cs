/*
 * Sets the builder's fields, gives the view its image list and rich-text painter, then fills the
 * view from the tree structure's roots. Only after the fill does it hook the view's key, mouse and
 * selection events and the builder's change events. It then syncs the selection once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.UI.Components.CustomTreeView;
using JetBrains.UI.Components.RichTextTreeView;

namespace JetBrains.MelbeTra.UI
{
    public partial class CustomTreeViewBuilder
    {
        /// <summary>
        /// Fills the tree view from the builder's tree structure, draws node texts as rich text and
        /// follows the builder's changes and selection until Detach.
        /// </summary>
        public CustomTreeViewBuilder(ITreeBuilder builder, CustomTreeView treeView,
            INodeViewProvider nodeViewProvider, INodeActionHandler nodeActionHandler, Size imageSize)
        {
            myBuilder = builder;
            myTreeView = treeView;
            myNodeViewProvider = nodeViewProvider;
            myNodeActionHandler = nodeActionHandler;
            myTreeNodes = new Hashtable();
            myImageIndexMap = new Hashtable();
            myImageSize = imageSize;
            // The list stores each image at the given size with 32-bit colour, so every node icon
            // is scaled to imageSize.
            myImageList = new ImageList();
            myImageList.ColorDepth = ColorDepth.Depth32Bit;
            myImageList.ImageSize = imageSize;
            myNodePainter = new RichTextNodePainter();

            // The image list and painter are set before any node is added, so the nodes made below
            // can use them.
            myTreeView.ImageList = myImageList;
            myTreeView.NodePainter = myNodePainter;

            // BeginUpdate/EndUpdate keep the view from redrawing once per added node; the finally
            // block ends the update even if the structure or AddNodeWithSubtree throws.
            myTreeView.BeginUpdate();
            try
            {
                myTreeView.Nodes.Clear();
                foreach (object root in myBuilder.TreeStructure.GetRoots())
                    AddNodeWithSubtree(root);
            }
            finally
            {
                myTreeView.EndUpdate();
            }

            // The handlers are attached after the fill, so selection changes during the fill never
            // reach OnAfterSelection.
            myTreeView.KeyDown += new KeyEventHandler(OnKeyDown);
            myTreeView.KeyUp += new KeyEventHandler(OnKeyUp);
            myTreeView.KeyPress += new KeyPressEventHandler(OnKeyPress);

            myTreeView.Click += new EventHandler(OnClick);
            myTreeView.DoubleClick += new EventHandler(OnDoubleClick);
            myTreeView.AfterSelect += new TreeViewEventHandler(OnAfterSelection);

            myBuilder.TreeStructureChanged += new TreeStructureChangedEventHandler(OnTreeStructureChanged);
            myBuilder.SelectionChanged += new EventHandler(OnSelectionChanged);

            // One direct call brings the view's selection in line with the builder's current one
            // from the start.
            OnSelectionChanged(this, EventArgs.Empty);
        }
    }
}
