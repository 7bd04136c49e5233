/*
 * Fills tree-control nodes with text and images for find-results entries and remembers which nodes
 * show which entry, so a changed entry can be redrawn wherever it appears. UpdateNode records the
 * link both ways and rebuilds the node's look. UpdateItem uses the item-to-nodes map to redraw
 * every node of one item. DisposeNode uses the node-to-item dictionary to drop the link. Usage
 * entries get their own text and image plus a read, write or read-write marker, while grouping
 * entries get their text with an occurrence count.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  internal class FindResultsPresenter : ITreeStructurePresenter
  {
    /// <summary>
    /// Item to every tree node currently showing it; UpdateItem reads it.
    /// </summary>
    private OneToManyMap myMap = new OneToManyMap();
    private FindResultsView myView;
    /// <summary>
    /// Reverse link from node to item, so DisposeNode knows which map entry to remove.
    /// </summary>
    private ListDictionary myDictionary = new ListDictionary();
    private static Image myReadImage = ResourceLoader.GetImage("read.gif", Assembly.GetExecutingAssembly()),
      myWriteImage = ResourceLoader.GetImage("write.gif", Assembly.GetExecutingAssembly()),
      myReadWriteImage = ResourceLoader.GetImage("readWrite.gif", Assembly.GetExecutingAssembly());
    private static readonly TextStyle ourOccurenceCountStyle = new TextStyle(FontStyle.Italic);

    public FindResultsPresenter(FindResultsView view)
    {
      myView = view;
    }

    #region ITreeStructurePresenter Members

    public void UpdateItem(object item)
    {
      if (item == null)
        throw new ArgumentNullException("item");
      Array nodes = myMap.GetValues(item, typeof(IAbstractTreeNode));
      if (nodes != null)
      {
        foreach (IAbstractTreeNode node in nodes)
        {
          UpdateNode(node, item);
        }
      }
    }

    public void UpdateNode(IAbstractTreeNode node, object item)
    {
      Logger.Assert(item != null, "item != null");
      Logger.Assert(node != null, "node != null");

      IPresentableTreeNode presentableNode = (IPresentableTreeNode)node;

      myMap.AddValue(item, node);
      if (!myDictionary.Contains(node))
      {
        myDictionary.Add(node, item);
      }

      // Old text and images are cleared first, so repeated updates don't stack images on the node.
      presentableNode.ClearAll();

      ItemNode itemNode = item as ItemNode;
      if (itemNode != null)
      {
        FindResultsViewItemPresentation presentation = itemNode.Item.GetPresentation(myView.GetContext(item));
        presentableNode.RichText = presentation.Text;
        if (presentation.Image != null)
          presentableNode.AddImage(presentation.Image);
        
        // At most one access marker is added: read-write when both flags hold, read or write when
        // only one holds, and none when neither does.
        if (itemNode.Item.IsRead && itemNode.Item.IsWrite)
        {
          presentableNode.AddImage(myReadWriteImage);
        } else
        if (itemNode.Item.IsRead)
        {
          presentableNode.AddImage(myReadImage);
        } else
        if (itemNode.Item.IsWrite)
        {
          presentableNode.AddImage(myWriteImage);
        }
      } else
      {
        IGroupingNode groupingNode = item as IGroupingNode;
		if (groupingNode != null)
		{
          JetBrains.UI.RichText.RichText presentation = (JetBrains.UI.RichText.RichText)groupingNode.Text.Clone();
          // Section nodes show no count; for other groups a count of 1 appends " (1 occurence)"
          // and 3 appends " (3 occurences)".
          if (!(groupingNode is SectionNode))
          {
            int count = groupingNode.OccurenceCount;
            presentation.Append(string.Format(" ({0} occurence{1})", count, count>1?"s":""), ourOccurenceCountStyle);
          }
          presentableNode.RichText = presentation;
          
          if (groupingNode.Icon != null)
            presentableNode.AddImage(groupingNode.Icon);
        }
      }
    }

    public void DisposeNode(IAbstractTreeNode node)
    {
      // ListDictionary's indexer returns null for an unknown key, so a node never passed to
      // UpdateNode is ignored.
      object item = myDictionary[node];

      if (item != null)
      {
        myMap.RemoveValue(item, node);
        myDictionary.Remove(node);
      }
    }

    #endregion
  }
}
