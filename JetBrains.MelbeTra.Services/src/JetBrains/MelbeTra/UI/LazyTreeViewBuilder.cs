/*
 * Fills a WinForms TreeView from a TreeStructure on demand. Roots are built at construction, and
 * any node whose object has children gets one placeholder child tagged with myFakeObject, so the
 * expand button shows without loading those children. When a node is about to expand and holds
 * only that placeholder, the placeholder is replaced by the real children, built the same way.
 * Text and icon index come from the ISimpleViewProvider.
 */
using System.Windows.Forms;
using System.Collections;

using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.UI
{
    public class LazyTreeViewBuilder
    {
        private readonly TreeStructure myTreeStructure;
        private readonly TreeView myTreeView;
        private readonly ISimpleViewProvider mySimpleViewProvider;

        public TreeStructure TreeStructure
        {
            get
            {
                return myTreeStructure;
            }
        }

        public TreeView TreeView
        {
            get
            {
                return myTreeView;
            }
        }

        public ISimpleViewProvider SimpleViewProvider
        {
            get
            {
                return mySimpleViewProvider;
            }
        }

        /// <summary>
        /// Sentinel compared by reference to recognise placeholder nodes; being private, no model
        /// object can be this reference.
        /// </summary>
        private object myFakeObject = new object();

        public LazyTreeViewBuilder(TreeStructure treeStructure, TreeView treeView, ISimpleViewProvider simpleViewProvider) 
        {
            myTreeStructure = treeStructure;
            myTreeView = treeView;
            mySimpleViewProvider = simpleViewProvider;

            FillRoot();
            myTreeView.BeforeExpand += new TreeViewCancelEventHandler(MyTreeView_OnBeforeExpand);
        }

        private void MyTreeView_OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            NodeExpanded(e.Node);
        }

        public void NodeExpanded(TreeNode node)
        {
            // A node is filled once, because after FillNode its children no longer match the
            // single-placeholder pattern. Callers can also use this to fill a node without
            // expanding it.
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == myFakeObject)
                FillNode(node);
        }

        private void FillRoot()
        {
            myTreeView.Nodes.AddRange(BuildNodesAt(null));
        }

        private void FillNode(TreeNode treeNode)
        {
            treeNode.Nodes.Clear();

            object node = treeNode.Tag;
            treeNode.Nodes.AddRange(BuildNodesAt(node));
        }

        private TreeNode[] BuildNodesAt(object node)
        {
            IList children = node != null ? myTreeStructure.GetChildren(node) : myTreeStructure.GetRoots();
            ArrayList treeNodes = new ArrayList();
            foreach (object child in children)
            {
                TreeNode treeNode = CreateTreeNode(child);
                treeNodes.Add(treeNode);
                // Each child costs one extra GetChildren call just to decide whether it needs a
                // placeholder.
                if (myTreeStructure.GetChildren(child).Count > 0)
                {
                    treeNode.Nodes.Add(CreateFakeNode());
                    treeNode.Collapse();
                }
            }

            return (TreeNode[])treeNodes.ToArray(typeof(TreeNode));
        }

        private TreeNode CreateFakeNode()
        {
            TreeNode treeNode = new TreeNode("");
            treeNode.Tag = myFakeObject;
            return treeNode;
        }

        private TreeNode CreateTreeNode(object node)
        {
            int iconIndex = mySimpleViewProvider.GetIcon(node);
            TreeNode treeNode = new TreeNode(mySimpleViewProvider.GetText(node), iconIndex, iconIndex);
            treeNode.Tag = node;

            return treeNode;
        }
    }
}
