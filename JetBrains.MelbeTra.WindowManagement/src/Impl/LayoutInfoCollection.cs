/*
 * Indexes a tree of tool-window layouts so that each layout's parent and each tool content or
 * container can be found later. ProcessLayout walks the tree recursively from a tool window
 * layout's root. For each layout it stores a LayoutInfo naming its parent, which is the
 * ToolWindowLayout for the root and the enclosing layout otherwise, and it maps content ids and
 * container ids to their layouts. Containers recurse into their inner layout, tabbed layouts into
 * each tab and split layouts into each panel. RemoveLayoutInfo drops one layout's entries without
 * touching its children, and SubstituteLayout rebinds an id to another layout.
 */
using System.Collections;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Pairs a layout with its parent, which is either an enclosing AbsoluteLayout or the
  /// ToolWindowLayout at the root of the tree.
  /// </summary>
  internal class LayoutInfo
  {
    private AbsoluteLayout myLayout;

    public AbsoluteLayout Layout
    {
      get
      {
        return myLayout;
      }
    }

    private object myParentLayout;

    public object ParentLayout
    {
      get
      {
        return myParentLayout;
      }
    }

    public LayoutInfo(AbsoluteLayout layout, object parentLayout)
    {
      myLayout = layout;
      myParentLayout = parentLayout;
    }
  }

  internal class LayoutInfoCollection
  {
    /// <summary>
    /// Keyed by layout object, with LayoutInfo values.
    /// </summary>
    private Hashtable myLayoutInfo = new Hashtable();

    public LayoutInfo GetLayoutInfo(AbsoluteLayout layout)
    {
      // Returns null for a layout that was never processed, because Hashtable indexing yields null
      // for a missing key.
      return (LayoutInfo) myLayoutInfo[layout];
    }

    public void SetLayoutInfo(AbsoluteLayout layout, LayoutInfo info)
    {
      // A null layout is skipped because Hashtable rejects null keys.
      if (layout != null)
      {
        myLayoutInfo[layout] = info;
      }
    }

    public void RemoveLayoutInfo(AbsoluteLayout layout)
    {
      if (layout != null)
      {
        myLayoutInfo.Remove(layout);
        // Both casts are tested because the id map may hold this layout under its content id or
        // its container id.
        SingleToolContentLayout cLayout = layout as SingleToolContentLayout;
        if (cLayout != null)
        {
          myIdToLayoutMap.Remove(cLayout.ToolContentId);
        }

        ContainerLayout contLayout = layout as ContainerLayout;
        if (contLayout != null)
        {
          myIdToLayoutMap.Remove(contLayout.ToolContainerId);
        }
      }
    }

    public object GetParentLayout(AbsoluteLayout layout)
    {
      // The layout must have been processed through a two-argument ProcessLayout first; otherwise
      // info is null here.
      LayoutInfo info = GetLayoutInfo(layout);
      JetBrains.MelbeTra.Util.Logger.Assert(info.Layout == layout);
      return info.ParentLayout;
    }

    /// <summary>
    /// Maps tool content ids and tool container ids to the layout that currently holds them.
    /// </summary>
    private Hashtable myIdToLayoutMap = new Hashtable();

    public AbsoluteLayout GetLayout(string id)
    {
      return (AbsoluteLayout) myIdToLayoutMap[id];
    }

    public void RemoveLayout(string id)
    {
      myIdToLayoutMap.Remove(id);
    }

    public void SubstituteLayout(string id, AbsoluteLayout newLayout)
    {
      myIdToLayoutMap[id] = newLayout;
    }

    public void ProcessLayout(ToolWindowLayout toolWindowLayout)
    {
      // A window with no root layout adds nothing; the root's recorded parent is the
      // ToolWindowLayout itself.
      AbsoluteLayout layout = toolWindowLayout.InternalAbsoluteLayout;
      if (layout != null)
      {
        ProcessLayout(layout, toolWindowLayout);
      }
    }

    public void ProcessLayout(AbsoluteLayout layout, object parentLayout)
    {
      SetLayoutInfo(layout, new LayoutInfo(layout, parentLayout));
      ProcessLayout(layout);
    }

    /// <summary>
    /// This overload indexes ids and recurses into children but does not record the layout's own
    /// parent; only the two-argument overload does that.
    /// </summary>
    public void ProcessLayout(AbsoluteLayout layout)
    {
      SingleToolContentLayout cLayout = layout as SingleToolContentLayout;
      if (cLayout != null)
      {
        myIdToLayoutMap[cLayout.ToolContentId] = cLayout;
      }

      ContainerLayout contLayout = layout as ContainerLayout;
      if (contLayout != null)
      {
        // The inner layout gets the container as its parent. The container's id is mapped after
        // its subtree is processed, so it overwrites any matching id found inside that subtree.
        ProcessLayout(contLayout.InternalLayout, contLayout);
        myIdToLayoutMap[contLayout.ToolContainerId] = contLayout;
      }

      TabbedLayout tabLayout = layout as TabbedLayout;
      if (tabLayout != null)
      {
        // Each tab or panel gets the tabbed or split layout as its parent; for example, a split
        // with two content panels processed from the root adds three LayoutInfo entries and two id
        // mappings.
        foreach (AbsoluteLayout absLayout in tabLayout.Tabs)
        {
          ProcessLayout(absLayout, layout);
        }
      }

      SplittedLayout splitLayout = layout as SplittedLayout;
      if (splitLayout != null)
      {
        foreach (AbsoluteLayout absLayout in splitLayout.Panels)
        {
          ProcessLayout(absLayout, layout);
        }
      }
    }
  }
}
