/*
 * Builds a flat find-usages list. Each element, textual or library usage result becomes a node
 * added at the root of a SortedTreeStructure ordered by NodeComparer, and ItemAdded is raised
 * right away. Textual and library usage nodes are also subscribed, so their changes come back as
 * AttributeChanged, and they are disposed with the builder. Setting SelectedNode stores the value
 * and raises SelectionChanged.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Navigation;

using MelbeTra.FindResults.Views.Nodes;

namespace MelbeTra.FindResults.Views.Builders {
	public class PlainTreeBuilder: IFindUsagesTreeBuilder {
		#region Fields

		SortedTreeStructure myTreeStructure;
        ArrayList myNodes = new ArrayList();
		object mySelectedNode;

		#endregion

        public PlainTreeBuilder() {
            myTreeStructure = new SortedTreeStructure(new NodeComparer());
        }

        public void AddOccurence(object findResultItem) {
			ElementFindResultItem myItem = findResultItem as ElementFindResultItem;
			if (myItem != null) {
				ElementOccurenceNode node = new ElementOccurenceNode(myItem.DeclaredElement);

                // A null parent adds the node at the root level, where the structure keeps it in
                // comparer order.
                myTreeStructure.Add(null, node);
                InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.ItemAdded));
            }

			TextualFindResultItem textItem = findResultItem as TextualFindResultItem;
			if (textItem != null) {
				OccurenceNode node = new OccurenceNode(textItem);

				myTreeStructure.Add(null, node);
				InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.ItemAdded));
				
				node.Changed += new EventHandler(OnNodeChanged);

			    // Only textual and library usage nodes are recorded, so only they are disposed by
			    // Dispose.
			    myNodes.Add(node);
			}

            LibraryUsageFindResultItem libraryUsageItem = findResultItem as LibraryUsageFindResultItem;
            if (libraryUsageItem != null) {
                LibraryUsageNode libraryUsageNode = new LibraryUsageNode(libraryUsageItem);

                myTreeStructure.Add(null, libraryUsageNode);
                InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(libraryUsageNode, TreeStructureChange.ItemAdded));

                libraryUsageNode.Changed += new EventHandler(OnNodeChanged);

                myNodes.Add(libraryUsageNode);
            }
        }

        public void Clear() {
        }

        #region IFindUsagesTreeBuilder Members

        public TreeStructure TreeStructure {
            get {
                return myTreeStructure;
            }
        }

        public object SelectedNode {
            get {
                return mySelectedNode;
            }

            set {
                // SelectionChanged is raised on every set, even when the value is unchanged.
                mySelectedNode = value;
                InvokeSelectionChanged();
            }
        }

        public event TreeStructureChangedEventHandler TreeStructureChanged;
        public event EventHandler SelectionChanged;

        void InvokeSelectionChanged() {
            if (SelectionChanged != null) {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        void InvokeTreeStructureChanged(TreeStructureChangedEventArgs e) {
            if (TreeStructureChanged != null) {
                TreeStructureChanged(this, e);
            }
        }

        /// <summary>
        /// The sender is the node that changed and becomes the subject of the tree event.
        /// </summary>
        void OnNodeChanged(object sender, EventArgs e) {
            InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(sender, TreeStructureChange.AttributeChanged));
        }

		#endregion

		#region IDisposable Members

		public void Dispose() {
            foreach (IDisposable node in myNodes)
                node.Dispose();
        }

		#endregion
	}
}
