/*
 * Collapses result items that share a group ID into a single merged item. Items without a group ID
 * and all nodes that are not ItemNodes pass through unchanged. The private constructor leaves
 * MergeNodes as the only way to use the class.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
    internal class NodeMerger
    {
        private NodeMerger ()
        {
        }

        public static ICollection MergeNodes(ICollection nodes)
        {
            Hashtable mergedNodes = new Hashtable();
            ArrayList unmergedNodes = new ArrayList();
            foreach (IFindResultsViewNode node in nodes)
            {
                ItemNode itemNode = node as ItemNode;
                if ( itemNode != null )
                {
                    // Each ID maps to a list. While only one item has that ID, the list holds the
                    // lone ItemNode. When a second item arrives, that node is swapped for its
                    // Item, so from then on the list holds bare items only.
                    object ID = itemNode.Item.GroupID;
                    if (ID != null)
                    {
                        if (mergedNodes.Contains(ID))
                        {
                            ArrayList currentNode = (ArrayList)mergedNodes[ID];
                            if (currentNode.Count == 1)
                            {
                                ItemNode firstNode = (ItemNode)currentNode[0];
                                currentNode.Clear();
                                currentNode.Add(firstNode.Item);
                            }
                            currentNode.Add(itemNode.Item);
                        }
                        else
                        {
                            ArrayList commonNode = new ArrayList();
                            commonNode.Add(itemNode);
                            mergedNodes.Add(ID, commonNode);
                        }
                        continue;
                    }
                }
                unmergedNodes.Add(node);
            }
            foreach (ArrayList items in mergedNodes.Values)
            {
                Logger.Assert(items.Count > 0, "items.Count > 0");
                // A list of two or more items becomes one new ItemNode, built from the item that
                // the first item creates out of all of them. A single-entry list still holds its
                // original ItemNode, which is added as it is.
                if (items.Count > 1)
                {
                    IFindResultsViewItem firstItem = (IFindResultsViewItem) items[0];
                    unmergedNodes.Add(new ItemNode(firstItem.CreateMergeNode((IFindResultsViewItem[]) items.ToArray(typeof (IFindResultsViewItem)))));
                    
                }
                else
                {
                    unmergedNodes.Add(items[0]);
                }

            }
            
            // Merged entries follow all unmerged nodes, in the Hashtable's enumeration order
            // rather than input order.
            return unmergedNodes;

        }
	}

}
