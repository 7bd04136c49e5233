/*
 * Layouts form a tree. Leaves name a single tool content, a container layout wraps one inner
 * layout, a tabbed layout holds an ordered array of tabs, and a split layout holds panels with
 * fractional sizes. The four internal operations let a parent find, remove, replace or insert
 * children, and leaf layouts assert on all of them. When a tabbed layout is substituted into a
 * tabbed layout, or a split into a split of the same orientation, the child's entries are merged
 * into the parent; otherwise the new layout takes the old slot. Changes replace the arrays with
 * new ones, except in-place substitution, which writes into the existing array.
 */
using System;

namespace JetBrains.MelbeTra.WindowManagement
{
  public abstract class AbsoluteLayout
  {
    /// <summary>
    /// Matches by reference and returns the child's index, or -1 when it is absent; only the tabbed
    /// and split layouts implement it.
    /// </summary>
    internal abstract int FindLayout (AbsoluteLayout innerLayout);
    internal abstract void RemoveLayout (AbsoluteLayout innerLayout);
    /// <summary>
    /// Returns true when newLayout took oldLayout's slot as one item, and false when newLayout's
    /// children were merged into this layout instead.
    /// </summary>
    internal abstract bool SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout);

    /// <summary>
    /// Inserts newLayout into this layout pushing existing layout to some other place
    /// </summary>
    internal abstract void InsertLayout (AbsoluteLayout newLayout);
  }

  /// <summary>
  /// Represents absolute layout that contain one tool window content
  /// </summary>
  public sealed class SingleToolContentLayout : AbsoluteLayout
  {
    private string myToolContentId;
    public string ToolContentId
    {
      get
      {
        return myToolContentId;
      }
    }

    protected SingleToolContentLayout() {} // for clonability
    public SingleToolContentLayout (string toolContentId)
    {
      myToolContentId = toolContentId;
    }

    /// <summary>
    /// A leaf has no inner layouts, so every structural call asserts; the find and substitute
    /// versions return 0 and false, which are not real results.
    /// </summary>
    internal override void RemoveLayout (AbsoluteLayout innerLayout)
    {
      Util.Logger.Assert (false);
    }

    internal override bool SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout)
    {
      Util.Logger.Assert (false);
      return false;
    }

    internal override int FindLayout (AbsoluteLayout innerLayout)
    {
      Util.Logger.Assert (false);
      return 0;
    }

    internal override void InsertLayout (AbsoluteLayout newLayout)
    {
      Util.Logger.Assert (false);
    }
  }

  /// <summary>
  /// Represents layout that contain one tool container (and maybe other layouts and thus is similar to tabbed layout with one tab)
  /// </summary>
  public class ContainerLayout : AbsoluteLayout
  {
    protected string myToolContainerId;
    protected AbsoluteLayout myInternalLayout;
    protected bool myTabsAtTop;
    protected bool myUseTabs;

    public string ToolContainerId
    {
      get
      {
        return myToolContainerId;
      }
    }

    public AbsoluteLayout InternalLayout
    {
      get
      {
        return myInternalLayout;
      }
    }

    public ContainerLayout () {}
    public ContainerLayout (string toolContainerId, AbsoluteLayout internalLayout)
    {
      myToolContainerId = toolContainerId;
      myInternalLayout = internalLayout;
    }

    /// <summary>
    /// Asserts that the argument is the held layout, then clears it, leaving the container empty so
    /// a later InsertLayout takes the empty path.
    /// </summary>
    internal override void RemoveLayout (AbsoluteLayout innerLayout)
    {
      Util.Logger.Assert (myInternalLayout == innerLayout);
      myInternalLayout = null;
    }

    /// <summary>
    /// A container has a single slot and never merges, so this always returns true.
    /// </summary>
    internal override bool SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout)
    {
      Util.Logger.Assert (myInternalLayout == oldLayout);
      myInternalLayout = newLayout;
      return true;
    }

    /// <summary>
    /// Unsupported here: it asserts and returns 0, which is not a real index.
    /// </summary>
    internal override int FindLayout (AbsoluteLayout innerLayout)
    {
      Util.Logger.Assert (false);
      return 0;
    }

    /// <summary>
    /// Three cases: an empty container takes newLayout directly, a held leaf is combined with
    /// newLayout, and anything else is handed down to the inner layout.
    /// </summary>
    internal override void InsertLayout (AbsoluteLayout newLayout)
    {
      if (myInternalLayout == null)
      {
        // empty case
        SubstituteLayout (null, newLayout);
        return;
      }

      SingleToolContentLayout singleToolContentLayout = myInternalLayout as SingleToolContentLayout;
      if (singleToolContentLayout != null)
      {
        if (newLayout is SingleToolContentLayout)
        {
          // Two leaves A (existing) and B (new) become a horizontal split [A, B] with sizes [0.5,
          // 0.5]; here the new leaf goes second.
          AbsoluteLayout[] layouts = { myInternalLayout, newLayout };
          double[] sizes = { 0.5, 0.5 };
          SplittedLayout splittedLayout = new SplittedLayout (true, layouts, sizes);
          SubstituteLayout (myInternalLayout, splittedLayout);
        }
        else
        {
          // The leaf is pushed into newLayout before the swap. Reversed, myInternalLayout would
          // already be newLayout, and newLayout would be inserted into itself.
          newLayout.InsertLayout (myInternalLayout);
          SubstituteLayout (myInternalLayout, newLayout);
        }
      }
      else
      {
        // should be either split or tabbed layouts, delegate
        myInternalLayout.InsertLayout (newLayout);
      }
    }
  }

  /// <summary>
  /// Represents layout for set of tabs that contain autonomous tool containers
  /// </summary>
  public sealed class TabbedLayout : AbsoluteLayout
  {
    /// <summary>
    /// Replaced with a new array on remove, insert and merge, but written in place when a
    /// non-tabbed layout is substituted.
    /// </summary>
    private AbsoluteLayout[] myTabs;
    public AbsoluteLayout[] Tabs
    {
      get
      {
        return myTabs;
      }
    }

    protected TabbedLayout() {} // for clonability
    /// <summary>
    /// With params, an array argument is stored as is, not copied, so in-place substitution also
    /// changes the caller's array.
    /// </summary>
    public TabbedLayout (params AbsoluteLayout[] tabs)
    {
      myTabs = tabs;
    }

    /// <summary>
    /// Linear scan by reference equality.
    /// </summary>
    internal override int FindLayout (AbsoluteLayout innerLayout)
    {
      int size = Tabs.Length;
      for (int i = 0; i < size; i++)
        if (Tabs[i] == innerLayout)
          return i;
      return -1;
    }

    /// <summary>
    /// Example: for tabs [A, B, C], removing B gives pos 1; A is copied, then C is copied to index
    /// 1, giving [A, C].
    /// </summary>
    internal override void RemoveLayout (AbsoluteLayout innerLayout)
    {
      int pos = FindLayout (innerLayout);
      Util.Logger.Assert (pos != -1);
      int oldSize = Tabs.Length;
      AbsoluteLayout[] newTabs = new AbsoluteLayout[oldSize - 1];
      if (pos > 0)
        Array.Copy (Tabs, newTabs, pos);
      if (pos + 1 < oldSize)
        Array.Copy (Tabs, pos + 1, newTabs, pos, oldSize - pos - 1);
      myTabs = newTabs; 
    }

    /// <summary>
    /// Example: for tabs [A, X, C], replacing X with a tabbed layout [P, Q] builds [A, P, Q, C] and
    /// returns false. Any other kind of layout is written into X's slot and returns true.
    /// </summary>
    internal override bool SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout)
    {
      int pos = FindLayout (oldLayout);
      Util.Logger.Assert (pos != -1);
      int oldSize = Tabs.Length;
      TabbedLayout tabbedLayout = newLayout as TabbedLayout;
      if (tabbedLayout != null)
      {
        int newSize = tabbedLayout.Tabs.Length;
        AbsoluteLayout[] newTabs = new AbsoluteLayout[oldSize - 1 + newSize];
        if (pos > 0)
          Array.Copy (Tabs, newTabs, pos);
        Array.Copy (tabbedLayout.Tabs, 0, newTabs, pos, newSize);
        if (pos + 1 < oldSize)
          Array.Copy (Tabs, pos + 1, newTabs, pos + newSize, oldSize - pos - 1);
        myTabs = newTabs;
        return false;
      }
      else
      {
        Tabs[pos] = newLayout;
        return true;
      }
    }

    /// <summary>
    /// Inserts at pos when before is true, else at pos + 1. Example: for tabs [A, B], pos 0 and
    /// before false give newPos 1 and the result [A, new, B]. newPos must not exceed the current
    /// length.
    /// </summary>
    internal void InsertLayout (AbsoluteLayout layout, int pos, bool before)
    {
      int oldSize = Tabs.Length;
      AbsoluteLayout[] newTabs = new AbsoluteLayout[oldSize + 1];
      int newPos = before ? pos : pos + 1;
      if (newPos > 0)
        Array.Copy (Tabs, newTabs, newPos);
      newTabs[newPos] = layout;
      if (newPos < oldSize)
        Array.Copy (Tabs, newPos, newTabs, newPos + 1, oldSize - newPos);
      myTabs = newTabs; 
    }

    /// <summary>
    /// Always inserts at the front.
    /// </summary>
    internal override void InsertLayout (AbsoluteLayout newLayout)
    {
      InsertLayout (newLayout, 0, true);
    }
  }

  /// <summary>
  /// Represents layout for set of panels splitted either horizontally or vertically
  /// </summary>
  public partial class SplittedLayout : AbsoluteLayout
  {
    private bool myIsHorizontal;
    /// <summary>
    /// Parallel to mySizes: index i of each array describes the same panel, and every operation
    /// here keeps both arrays the same length.
    /// </summary>
    private AbsoluteLayout[] myPanels = null;
    /// <summary>
    /// Each entry is the panel's share of the split; the operations here scale or halve shares so
    /// that their total is kept.
    /// </summary>
    private double[] mySizes = null;

    public bool IsHorizontal
    {
      get
      {
        return myIsHorizontal;
      }
    }

    public AbsoluteLayout[] Panels
    {
      get
      {
        return myPanels;
      }
    }

    public double[] Sizes
    {
      get
      {
        return mySizes;
      }
    }

    protected SplittedLayout() {} // for clonability
    /// <summary>
    /// The arrays are stored as given, so the caller must pass equal lengths.
    /// </summary>
    public SplittedLayout (bool isHorizontal, AbsoluteLayout[] panels, double[] sizes)
    {
      myIsHorizontal = isHorizontal;
      myPanels = panels;
      mySizes = sizes;
    }

    internal override int FindLayout (AbsoluteLayout innerLayout)
    {
      int size = Panels.Length;
      for (int i = 0; i < size; i++)
        if (Panels[i] == innerLayout)
          return i;
      return -1;
    }

    /// <summary>
    /// Merging splits the old slot's share among the incoming panels. Example: for sizes [0.4,
    /// 0.6], replacing panel 0 with a split of sizes [0.5, 0.5] gives [0.2, 0.2, 0.6]. In the
    /// non-merging case the panel is replaced in place and its size stays.
    /// </summary>
    internal override bool SubstituteLayout (AbsoluteLayout oldLayout, AbsoluteLayout newLayout)
    {
      int pos = FindLayout (oldLayout);
      Util.Logger.Assert (pos != -1);
      double oldSize = Sizes[pos];
      int oldLength = Panels.Length;

      SplittedLayout splittedLayout = newLayout as SplittedLayout;
      if (splittedLayout != null && splittedLayout.IsHorizontal == IsHorizontal)
      {
        int newLength = splittedLayout.Panels.Length;
        int resLength = oldLength - 1 + newLength;
        AbsoluteLayout[] resPanels = new AbsoluteLayout[resLength];
        double[] resSizes = new double[resLength];
        if (pos > 0)
        {
          Array.Copy (Panels, resPanels, pos);
          Array.Copy (Sizes, resSizes, pos);
        }
        Array.Copy (splittedLayout.Panels, 0, resPanels, pos, newLength);
        for (int i = 0; i < newLength; i++)
          resSizes[pos + i] = splittedLayout.Sizes[i] * oldSize;
        if (pos + 1 < oldLength)
        {
          // resLength - pos - newLength equals oldLength - pos - 1, the number of panels after the
          // replaced one.
          Array.Copy (Panels, pos + 1, resPanels, pos + newLength, resLength - pos - newLength);
          Array.Copy (Sizes, pos + 1, resSizes, pos + newLength, resLength - pos - newLength);
        }
        myPanels = resPanels;
        mySizes = resSizes;
        return false;
      }
      else
      {
        Panels[pos] = newLayout;
        return true;
      }
    }
    
    /// <summary>
    /// The new panel goes first with 0.5, and every existing share is halved. Example: [0.4, 0.6]
    /// becomes [0.5, 0.2, 0.3].
    /// </summary>
    internal override void InsertLayout (AbsoluteLayout newLayout)
    {
      int oldLength = Panels.Length;
      AbsoluteLayout[] resPanels = new AbsoluteLayout[oldLength + 1];
      double[] resSizes = new double[oldLength + 1];
      resPanels[0] = newLayout;
      Array.Copy (Panels, 0, resPanels, 1, oldLength);
      resSizes[0] = 0.5;
      for (int i = 0; i < oldLength; i++)
        resSizes[i + 1] = Sizes[i] / 2;
      myPanels = resPanels;
      mySizes = resSizes;
    }
  }

}
