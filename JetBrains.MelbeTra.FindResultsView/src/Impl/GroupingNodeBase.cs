using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  /// <summary>
  /// Base for grouping nodes in the results tree. Children are stored in myItems, and GetChildren
  /// returns a cached, filtered list built from either those items or, when MergeOccurences is on,
  /// NodeMerger's merged list. Filtering drops item nodes of a hidden read/write kind and child
  /// groups left with zero occurrences. Setting MergeOccurences, ShowReads or ShowWrites pushes the
  /// value down to child groups and drops this node's cache; Add drops both the cache and the
  /// merged list.
  /// </summary>
  abstract class GroupingNodeBase : IGroupingNode
  {
    protected static readonly RichTextParameters RICH_TEXT_PARAMETERS =
      new RichTextParameters(FontsManager.Instance.ListFont, new TextStyle(FontStyle.Regular, Color.Black, Color.Transparent));

    private ArrayList myItems = new ArrayList();
    private ICollection myMergedItems;
    private ICollection myCachedItems;
    private bool myMergeOccurences = false;
    private bool myShowReads = true;
    private bool myShowWrites = true;

    public abstract RichText Text { get; }

    public int OccurenceCount
    {
      get
      {
        // Sums over filtered children: a child group adds its own count, an item node adds its
        // Occurences, and any other node adds 1. For example, two single-occurrence items plus a
        // child group counting 3 gives 5.
        int occurenceCount = 0;
        foreach (IFindResultsViewNode item in GetChildren())
        {
          IGroupingNode groupNode = item as IGroupingNode;
          if (groupNode != null)
          {
            occurenceCount += groupNode.OccurenceCount;
          }
          else
          {
            ItemNode itemNode = item as ItemNode;
            if (itemNode != null)
            {
              occurenceCount += itemNode.Item.Occurences;
            }
            else
            {
              occurenceCount++;
            }
          }
        }
        return occurenceCount;
      }
    }

    protected virtual ICollection GetItems()
    {
      return myItems;
    }

    public virtual ICollection GetChildren()
    {
      if (myCachedItems == null)
      {
        BuildCachedItems();
      }
      return myCachedItems;
    }

    private void BuildCachedItems()
    {
      ICollection baseItems = GetBaseItems();
      Logger.Assert(baseItems != null, "baseItems != null");

      ArrayList items = new ArrayList();
      foreach (IFindResultsViewNode item in baseItems)
      {
        ItemNode itemNode = item as ItemNode;
        if (itemNode != null)
        {
          bool read = itemNode.Item.IsRead;
          bool write = itemNode.Item.IsWrite;
          // Reads as (neither) or (reads shown and read) or (writes shown and write). For example,
          // a write-only item is hidden when ShowWrites is false even if ShowReads is true.
          if (!read && !write || ShowReads && read || ShowWrites && write)
          {
            items.Add(item);
          }
        }
        else
        {
          IGroupingNode groupingNode = item as IGroupingNode;
          // A child group is judged by its own filtered count, so a group whose items are all
          // hidden disappears; nodes that are neither items nor groups are always kept.
          if (groupingNode == null || groupingNode.OccurenceCount > 0)
          {
            items.Add(item);
          }
        }
      }
      myCachedItems = items;
    }

    private ICollection GetBaseItems()
    {
      if (myMergeOccurences)
      {
        if (myMergedItems == null)
        {
          BuildMergedItems();
        }
        return myMergedItems;
      }
      return GetItems();
    }

    private void BuildMergedItems()
    {
      // Built lazily; Add clears it so the next request rebuilds it from the current items.
      myMergedItems = NodeMerger.MergeNodes(GetItems());
    }

    public virtual void Add(IFindResultsViewNode node)
    {
      Logger.Assert(node != null, "node != null");

      myItems.Add(node);
      DropCaches();
      DropMergedItems();
    }

    public abstract Image Icon { get; }

    public bool MergeOccurences
    {
      get
      {
        return myMergeOccurences;
      }

      set
      {
        if (myMergeOccurences == value)
        {
          return;
        }

        myMergeOccurences = value;
        // The merged list is built first because GetBaseItems returns it below, so the child
        // groups updated are the ones that will be shown.
        if (value && myMergedItems == null)
        {
          BuildMergedItems();
        }

        foreach (IFindResultsViewNode item in GetBaseItems())
        {
          IGroupingNode group = item as IGroupingNode;
          if (group != null)
          {
            group.MergeOccurences = value;
          }
        }

        DropCaches();
      }
    }

    public bool ShowReads
    {
      get
      {
        return myShowReads;
      }

      set
      {
        if (myShowReads == value)
        {
          return;
        }

        foreach (IFindResultsViewNode item in GetBaseItems())
        {
          IGroupingNode group = item as IGroupingNode;
          if (group != null)
          {
            group.ShowReads = value;
          }
        }

        // The cleared cache is rebuilt only on the next GetChildren, by which time myShowReads
        // already holds the new value.
        DropCaches();
        myShowReads = value;
      }
    }

    public bool ShowWrites
    {
      get
      {
        return myShowWrites;
      }

      set
      {
        if (myShowWrites == value)
        {
          return;
        }

        foreach (IFindResultsViewNode item in GetBaseItems())
        {
          IGroupingNode group = item as IGroupingNode;
          if (group != null)
          {
            group.ShowWrites = value;
          }
        }

        DropCaches();
        myShowWrites = value;
      }
    }

    protected void DropCaches()
    {
      // Clears only this node's filtered list; cached lists of parent nodes are not touched.
      myCachedItems = null;
    }

    protected void DropMergedItems()
    {
      myMergedItems = null;
    }

    public virtual void Navigate(bool transferFocus)
    {
    }
  }
}
