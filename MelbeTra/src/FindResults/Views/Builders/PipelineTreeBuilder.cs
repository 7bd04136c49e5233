/*
 * Builds a grouped find-usages tree. SetGroupingAndFilters, which the constructor also calls,
 * resets state, creates a new PermanentTreeStructure and picks filters and grouping providers from
 * flag sets. AddOccurence skips nodes a filter accepts and subscribes to the node's change events.
 * It then stacks the node's group parents from each active provider and pops them to insert the
 * chain root-first, reusing entries already present. Node changes are re-raised as
 * AttributeChanged tree events. Sort reorders the tree with NodeComparer.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Psi.Search;

using MelbeTra.FindResults.Views.Nodes;
using MelbeTra.FindResults.Views.Transformations;

namespace MelbeTra.FindResults.Views.Builders {
    public class PipelineTreeBuilder: IFindUsagesTreeBuilder {
		#region Fields

		ArrayList myFilters = new ArrayList();
        ArrayList myGroupings = new ArrayList();

        /// <summary>
        /// These are the nodes whose Changed events are subscribed, kept so the handlers can be
        /// detached.
        /// </summary>
        ArrayList myOccurenceNodes = new ArrayList();

        /// <summary>
        /// Providers are created once and reused across resets; only the myGroupings list changes.
        /// </summary>
        TypeMemberGroupingProvider myTypeMembersGroupingProvider = new TypeMemberGroupingProvider();
        TypeGroupingProvider myTypeGroupingProvider = new TypeGroupingProvider();
        NamespaceGroupingProvider myNamespaceGroupingProvider = new NamespaceGroupingProvider();
        FileGroupingProvider myFileGroupingProvider = new FileGroupingProvider();
        DirectoryGroupingProvider myDirectoryGroupingProvider = new DirectoryGroupingProvider();

        PermanentTreeStructure myTreeStructure;
        /// <summary>
        /// This is a scratch stack, refilled for every added node. Five is only its initial
        /// capacity.
        /// </summary>
        Stack myNodesStack = new Stack(5);
        /// <summary>
        /// These grouping nodes have had NestedOccurences reset to 1 in the current tree. The list
        /// is cleared with each new tree, so counts restart.
        /// </summary>
        ArrayList myInitializedGroups = new ArrayList();

        #endregion
        public PipelineTreeBuilder(
            Grouping grouping
            , Filters filters
            ) {
            SetGroupingAndFilters(filters, grouping);
        }

        public void SetGroupingAndFilters(Filters filters, Grouping grouping) {
            myInitializedGroups.Clear();
            myFilters.Clear();
            myGroupings.Clear();
            ReleaseOccurenceNodes();

            myTreeStructure = new PermanentTreeStructure();

            if ((filters & Filters.Read) != 0) 
                myFilters.Add(new ReadsFilter());
            if ((filters & Filters.Write) != 0) 
                myFilters.Add(new WritesFilter());
            // Provider order fixes nesting, because parents are pushed in this order and popped in
            // reverse. With Types and Files, file groups end up nearest the root, then type
            // groups, then the node.
            if ((grouping & Grouping.TypeMembers) != 0) 
                myGroupings.Add(myTypeMembersGroupingProvider);
            if ((grouping & Grouping.Types) != 0) 
                myGroupings.Add(myTypeGroupingProvider);
            if ((grouping & Grouping.Namespaces) != 0) 
                myGroupings.Add(myNamespaceGroupingProvider);
            if ((grouping & Grouping.Files) != 0) 
                myGroupings.Add(myFileGroupingProvider);
            if ((grouping & Grouping.Directories) != 0)
                myGroupings.Add(myDirectoryGroupingProvider);
        }

        public void Sort() {
            myTreeStructure.Sort(new NodeComparer());
        }

        public void AddOccurence(object node) {
            // A node that any filter accepts is left out entirely.
            foreach(IFilter filter in myFilters) {
                if (filter.Accept(node))
                    return;
            }

            OccurenceNode occurenceNode = node as OccurenceNode;
            if (occurenceNode != null) {
                // Change events are forwarded as TreeStructureChanged until Dispose or a fresh tree
                // unsubscribes the node.
                occurenceNode.Changed += new EventHandler(occurenceNode_Changed);

                myOccurenceNodes.Add(occurenceNode);
            }

            SmartElementNode smartNode = node as SmartElementNode;
            if (smartNode != null) {
                smartNode.Changed += new EventHandler(occurenceNode_Changed);

                myOccurenceNodes.Add(smartNode);
            }

            myNodesStack.Clear();
            myNodesStack.Push(node);

            object[] parents = null;
            // Within one provider's array, later parents are pushed later and so end up nearer the
            // root.
            foreach(IGroupingProvider groupingProvider in myGroupings) {
                parents = groupingProvider.GetParents(node);
                if (parents != null)
                    foreach(object parent in parents) {
                        myNodesStack.Push(parent);

                        IGroupingNode groupingNode = parent as IGroupingNode;
                        if (groupingNode != null) {
                            // For example, three occurrences under the same type group give a
                            // count of 1, then 2, then 3.
                            if (myInitializedGroups.Contains(groupingNode))
                                groupingNode.NestedOccurences++;
                            else {
                                groupingNode.NestedOccurences = 1;
                                myInitializedGroups.Add(groupingNode);
                            }
                        }
                    }
            }

            object current = null;
            bool firstSmartNodeFound = false;
            // The node itself was pushed first, so it is popped last and becomes the leaf.
            do {
                object item = myNodesStack.Pop();

                SmartElementNode smartElementNode = item as SmartElementNode;
                if (smartElementNode != null) {
                    // Only the first SmartElementNode popped, the one nearest the root, is marked
                    // qualified.
                    if (!firstSmartNodeFound) {
                        smartElementNode.IsQualified = true;
                        firstSmartNodeFound = true;
                    }
                }

                // Only the current parent's direct children are checked, so an item reached under
                // another parent is added again there.
                IList list = current != null ? myTreeStructure.GetChildren(current) : myTreeStructure.GetRoots();
                if (!list.Contains(item))
                    myTreeStructure.Add(current, item);

                // The next popped item is added under this one, building the chain downward.
                current = item;
            } while (myNodesStack.Count > 0);
        }

        public void Clear() {
            ;
        }

        #region IFindUsagesTreeBuilder Members

        public TreeStructure TreeStructure {
            get {
                return myTreeStructure;
            }
        }

        public object SelectedNode {
            get {
                return null;
            }

            set {
            }
        }

        public event TreeStructureChangedEventHandler TreeStructureChanged;
        public event EventHandler SelectionChanged;

        public void Dispose() {
            myNamespaceGroupingProvider.Dispose();
            myTypeGroupingProvider.Dispose();
            myTypeMembersGroupingProvider.Dispose();

            // Detaching the handlers means nodes stop raising events through this builder after
            // disposal.
            ReleaseOccurenceNodes();
        }

        #endregion

        /// <summary>
        /// Stops forwarding the change events of the nodes added so far, so a node added again to a
        /// fresh tree is subscribed once.
        /// </summary>
        void ReleaseOccurenceNodes() {
            foreach (object node in myOccurenceNodes) {
                OccurenceNode occurenceNode = node as OccurenceNode;
                if (occurenceNode != null)
                    occurenceNode.Changed -= new EventHandler(occurenceNode_Changed);

                SmartElementNode smartNode = node as SmartElementNode;
                if (smartNode != null)
                    smartNode.Changed -= new EventHandler(occurenceNode_Changed);
            }

            myOccurenceNodes.Clear();
        }

        void InvokeSelectionChanged() {
            if (SelectionChanged != null) {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        void occurenceNode_Changed(object sender, EventArgs e) {
            if (TreeStructureChanged != null) {
                // The changed node is passed as the subject of the tree event.
                TreeStructureChanged(this, new TreeStructureChangedEventArgs(sender, 
                    TreeStructureChange.AttributeChanged));
            }
        }
    }

}
