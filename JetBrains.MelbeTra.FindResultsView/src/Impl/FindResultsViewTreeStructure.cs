using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.FindResultsView.Impl 
{
    /// <summary>
    /// Tree model for the results window: a fixed root object, one section node per result section,
    /// then grouping and item nodes supplied by the section nodes.
    /// </summary>
    internal class FindResultsViewTreeStructure: IAbstractTreeStructure
    {
        private bool myShowReads = true;
        private bool myShowWrites = true;
        private bool myMergeOccurences = false;
        private FindResultsViewSection[] mySections;
        private SectionNode[] mySectionNodes;
        private Grouping myGrouping;
        public static readonly object ROOT_NODE = new object();

        /// <summary>
        /// Gets all checked items in this result window
        /// </summary>
        public ICollection CheckedItems
        {
            get
            {
                ArrayList checkedItems = new ArrayList();

                // Only item nodes are ever added to the checked set, so the cast holds; the result
                // holds the underlying items, not the nodes.
                foreach (ItemNode checkedNode in myCheckedItems)
                {
                    checkedItems.Add(checkedNode.Item);
                }

                return checkedItems;
            }
        }

        /// <summary>
        /// Gets or sets flag indicating whether occurences should be merged or not
        /// </summary>
        public bool MergeOccurences
        {
            get
            {
                return myMergeOccurences;
            }
            set
            {
                // Section nodes are updated before the field, so a throw while pushing the flag
                // leaves the stored value unchanged.
                SetMergeOccurences(value);
                myMergeOccurences = value;
            }
        }

        private void SetMergeOccurences(bool value)
        {
            foreach (SectionNode sectionNode in mySectionNodes)
            {
                sectionNode.MergeOccurences = value;
            }
        }

        /// <summary>
        /// Gets or sets flag indicating whether reads should be shown or not
        /// </summary>
        public bool ShowReads
        {
            get
            {
                return myShowReads;
            }
            set
            {
                foreach (SectionNode sectionNode in mySectionNodes)
                {
                    sectionNode.ShowReads = value;
                }
                myShowReads = value;
            }
        }
        /// <summary>
        /// Gets or sets flag indicating whether writes should be shown or not
        /// </summary>
        public bool ShowWrites
        {
            get
            {
                return myShowWrites;
            }
            set
            {
                foreach (SectionNode sectionNode in mySectionNodes)
                {
                    sectionNode.ShowWrites = value;
                }
                myShowWrites = value;
            }
        }

        /// <summary>
        /// Gets or sets the current grouping for this tree structure.
        /// </summary>
        public Grouping Grouping
        {
            get
            {
                return myGrouping;
            }
            set
            {
                // Only tree-mode sections take a grouping; list sections ignore it, but the value
                // is kept so later rebuilt tree sections use it.
                myGrouping = value;
                foreach (SectionNode sectionNode in mySectionNodes)
                {
                    TreeSectionNode treeSectionNode = sectionNode as TreeSectionNode;
                    if (treeSectionNode != null)
                        treeSectionNode.Grouping = value;
                }
            }
        }

        public FindResultsViewTreeStructure(FindResultsViewSection[] sections, Grouping grouping, bool mergeOccurences)
        {
            if (grouping == null)
                throw new ArgumentNullException("grouping");

            mySections = sections;
            myMergeOccurences = mergeOccurences;
            myGrouping = grouping;
            // Section nodes are built from the fields set above, so the grouping and merge flag
            // must be assigned before this call.
            UpdateSectionNodes();

        }

        /// <summary>
        /// Rebuilds every section node and copies the current merge, read and write flags into
        /// each, so the new nodes show the same options as the old ones. Nodes keep their index,
        /// which is their identity for Equals.
        /// </summary>
        private void UpdateSectionNodes()
        {
            SectionNode[] groupingNodes = new SectionNode[mySections.Length];
            for (int i = 0; i < mySections.Length; i++)
            {
                FindResultsViewSection section = mySections[i];
                if (section.DisplayMode == FindResultsItemsDisplayMode.List)
                {
                    groupingNodes[i] = new ListSectionNode(section, i);
                }
                else
                {
                    groupingNodes[i] = new TreeSectionNode(section, this.Grouping, i);
                }
                groupingNodes[i].MergeOccurences = MergeOccurences;
                groupingNodes[i].ShowReads = myShowReads;
                groupingNodes[i].ShowWrites = myShowWrites;
            }
            // Assigned only after the whole array is built, so the property setters never iterate
            // a partly filled array.
            mySectionNodes = groupingNodes;
        }

        /// <summary>
        /// Sets new result sections to this tree structure.
        /// </summary>
        public void SetSections(FindResultsViewSection[] sections)
        {
            // The checked set is not cleared here; items from old sections stay in it.
            mySections = sections;
            UpdateSectionNodes();
        }

        #region IAbstractTreeStructure Members

        /// <summary>
        /// Returns the root object
        /// </summary>
        public object Root
        {
            get
            {
                return ROOT_NODE;
            }
        }

        public object GetSectionNode(FindResultsViewSection section)
        {
            // Matches by reference and relies on section node i belonging to section i, which
            // holds because both arrays are replaced together.
            for (int i = 0; i < mySections.Length; i++)
            {
                FindResultsViewSection currentSection = mySections[i];
                if (currentSection == section)
                {
                    return mySectionNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the children of the specified item
        /// </summary>
        public ICollection GetChildren(object item)
        {
            // Get the root
            if (item == ROOT_NODE)
            {
                return mySectionNodes;
            }
            // Obtain the children from custom nodes
            IGroupingNode groupingNode = item as IGroupingNode;
            if (groupingNode != null)
            {
                ArrayList children = new ArrayList(groupingNode.GetChildren());
                // Children are re-sorted on every call, so the order shown never depends on the
                // order a grouping node returns.
                children.Sort(new NodeComparer());
                return children;
            }
            // There are no children
            return new object[0];
        }

        /// <summary>
        /// Determines whether the specified objects are equal
        /// </summary>
        public bool AreChildrenEquivalent(object child1, object child2)
        {
            return child1.Equals(child2);
        }

        /// <summary>
        /// Obtains the hash code that tree builder uses to determine equivalence between two child objects
        /// </summary>
        public int GetChildEquivalenceHashCode(object child)
        {
            return child.GetHashCode();
        }


        /// <summary>
        /// Returns the value under which the item is stored
        /// </summary>
        public object SaveItem(object item)
        {
            return item;
        }

        /// <summary>
        /// Restores the item from its stored value
        /// </summary>
        public object RestoreItem(object o)
        {
            return o;
        }

        /// <summary>
        /// Determines whether the specified item can have children
        /// </summary>
        public bool CanHaveChildren(object item)
        {
            if (item == ROOT_NODE || item is SectionNode)
            {
                return true;
            }
            IGroupingNode groupingNode = item as IGroupingNode;
            // A grouping node with no occurrences, for example one left empty after read or write
            // filtering, shows no expander.
            return groupingNode != null && groupingNode.OccurenceCount > 0;
        }

        /// <summary>
        /// Determines whether the specified item is initially expanded
        /// </summary>
        public bool IsInitiallyExpanded(object item)
        {
            return item == ROOT_NODE || item is SectionNode;
        }


        /// <summary>
        /// Returns true if the single child should be automatically expanded
        /// </summary>
        public bool AutoExpandSingleChild
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Gets the node in this tree structure that contains the specified result view item or null if no such item exists.
        /// </summary>
        /// <param name="item">A result view item in this tree structure.</param>
        /// <returns>The node in this tree structure that contains the specified result view item or null if no such item exists.</returns>
        public ItemNode GetNode(IFindResultsViewItem item)
        {
            foreach (SectionNode sectionNode in mySectionNodes)
            {
                ItemNode node = sectionNode.GetNode(item);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Holds ItemNode instances; lookups use ItemNode.Equals, so an equivalent node rebuilt
        /// after SetSections still counts as checked.
        /// </summary>
        private HashSet myCheckedItems = new HashSet();

        /// <summary>
        /// Determines whether the specified item has a check box
        /// </summary>
        public bool HasCheckBox(object item)
        {
            // The root and section nodes have no check box; every node below them has one.
            return item != ROOT_NODE && !(item is SectionNode);
        }


        /// <summary>
        /// Determines whether the specified item is checked
        /// </summary>
        public CheckState GetCheckState(object item)
        {
            // Grouping nodes and section nodes should have tri-state checkboxes
            ItemNode itemNode = item as ItemNode;
            if (itemNode != null)
            {
                if (!myCheckedItems.Contains(itemNode))
                {
                    return CheckState.Unchecked;
                }
                return CheckState.Checked;
            }
            IGroupingNode groupingNode = item as IGroupingNode;
            if (groupingNode != null)
            {
                return GetCheckStateForGroupingNode(groupingNode);
            }
            return CheckState.Unchecked;
        }

        /// <summary>
        /// Combines child states: all children the same gives that state, any mix or any
        /// indeterminate child gives Indeterminate. With no children the loop never runs and the
        /// result is Indeterminate.
        /// </summary>
        private CheckState GetCheckStateForGroupingNode(IGroupingNode groupingNode)
        {
            CheckState overallState = CheckState.Indeterminate;
            foreach (object child in groupingNode.GetChildren())
            {
                CheckState childState = GetCheckState(child);
                if (childState == CheckState.Indeterminate)
                    return CheckState.Indeterminate;
                // Indeterminate doubles as "no child seen yet"; it is safe because an
                // indeterminate child already returned above.
                if (overallState == CheckState.Indeterminate)
                    overallState = childState;
                if (overallState != childState)
                    return CheckState.Indeterminate;
            }
            return overallState;
        }

        /// <summary>
        /// Sets the checked state of the specified item
        /// </summary>
        public void SetChecked(object item, bool check)
        {
            ItemNode itemNode = item as ItemNode;
            if (itemNode != null)
            {
                if (check)
                    myCheckedItems.Add(itemNode);
                else
                {
                    if (myCheckedItems.Contains(itemNode))
                        myCheckedItems.Remove(itemNode);
                }
            }

            // Recurses through GetChildren, so checking a grouping or section node checks every
            // item below it. Only item nodes are stored.
            foreach (object child in GetChildren(item))
            {
                SetChecked(child, check);
            }
        }

        /// <summary>
        /// Checks all items
        /// </summary>
        public void CheckAll()
        {
            SetChecked(ROOT_NODE, true);
        }
    }
}
