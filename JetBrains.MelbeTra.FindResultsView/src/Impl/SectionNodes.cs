/*
 * Provides the top-level section nodes of the find-results tree. Each one is titled in bold with
 * its section's name and has no icon. ListSectionNode shows a section's items as a flat list of
 * ItemNodes and uses a map to find the node for a given item.
 */
using System;
using System.Drawing;
using System.Collections;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
    internal abstract class SectionNode: GroupingNodeBase
    {
        private FindResultsViewSection mySection;
        private readonly int myIndex;
        public FindResultsViewSection Section
        {
            get
            {
                return mySection;
            }
        }

        public SectionNode(FindResultsViewSection section, int index)
        {
            if (section == null)
                throw new ArgumentNullException("section");
            if (index < 0)
                throw new ArgumentException("index >= 0");

            mySection = section;
            myIndex = index;
        }

        public override RichText Text
        {
            get
            {
                return new RichText(Section.Name, SECTION_PARAMETERS);
            }
        }

        public override Image Icon
        {
            get
            {
                return null;
            }
        }

        private static readonly RichTextParameters SECTION_PARAMETERS = new RichTextParameters(
            FontsManager.Instance.ListFont, 
            new TextStyle(FontStyle.Bold, Color.Black, Color.Transparent)
            );

        /// <summary>
        /// Identity rests on the index alone. Nodes rebuilt for the same position compare equal and
        /// hash alike even if their section object changed, which lets the tree builder's
        /// equivalence checks match old and new nodes.
        /// </summary>
        public override bool Equals(object obj)
        {
            SectionNode section = obj as SectionNode;
            return section != null && myIndex == section.myIndex;
        }

        public override int GetHashCode()
        {
            return myIndex;
        }

        public abstract ItemNode GetNode(IFindResultsViewItem item);
    }

    internal class ListSectionNode: SectionNode
    {
        public ListSectionNode(FindResultsViewSection section, int index): base(section, index)
        {
            // Nodes keep the order of section.Items. The map is keyed by the item itself, so a
            // duplicate item makes Hashtable.Add throw.
            myNodes = new ItemNode[section.Items.Count];
            for (int i = 0; i < myNodes.Length; i++)
            {
                ItemNode node = new ItemNode((IFindResultsViewItem) section.Items[i]);
                myNodes[i] = node;
                myItemsToNodesMap.Add(section.Items[i], node);
            }
        }

        private readonly ItemNode[] myNodes;
        private readonly Hashtable myItemsToNodesMap = new Hashtable();

        public override ICollection GetChildren()
        {
            return myNodes;
        }

        public override ItemNode GetNode(IFindResultsViewItem item)
        {
            // The Hashtable indexer yields null for a key it lacks, so an item from another
            // section gives null.
            return (ItemNode) myItemsToNodesMap[item];
        }

        public void Navigate()
        {
        }
    }
}
