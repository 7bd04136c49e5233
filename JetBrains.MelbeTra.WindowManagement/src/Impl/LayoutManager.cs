using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Knows the tool windows in the order they came and works out their layouts from their controls:
  /// a content's panel is a SingleToolContentLayout, a container's a ContainerLayout around what it
  /// holds, tabs a TabbedLayout and splits a SplittedLayout, inside the floating, on-side or editor
  /// tab layout of the window's holder (where the holder is now, and how large). The controls tell
  /// it of every change they make, and what the windows hold is worked out again after one; in a
  /// batch that changes no layout (BeginLayout(false), a part minimized or restored) the changes
  /// are not counted.
  /// </summary>
  internal class LayoutManager
  {
    private readonly ArrayList myToolWindows = new ArrayList();
    private Hashtable myInternalLayouts;
    private int myLayoutDepth;
    private bool myKeepLayouts;

    public void BeginLayout(bool changesLayout)
    {
      if (myLayoutDepth++ == 0)
        myKeepLayouts = !changesLayout;
    }

    public void EndLayout()
    {
      if (--myLayoutDepth == 0)
        myKeepLayouts = false;
    }

    private void OnChanged()
    {
      if (!myKeepLayouts)
        myInternalLayouts = null;
    }

    /// <summary>
    /// The control is about to be replaced by one that holds it (EndSubstitute).
    /// </summary>
    public void BeginSubstitute(ToolControl control)
    {
      OnChanged();
    }

    public void EndSubstitute(ToolControl newControl)
    {
      OnChanged();
    }

    public void SetInternalLayout(NamedToolControl control, ToolControl internalControl)
    {
      OnChanged();
    }

    public void UpdateInternalLayout(NamedToolControl control, ToolControl internalControl)
    {
      OnChanged();
    }

    public void InsertTabPage(TabbedPane tabbedPane, ToolTabPage page, ToolControl control, bool before)
    {
      OnChanged();
    }

    public void AddChangedParentControl(Control control)
    {
      OnChanged();
    }

    public void RemoveControl(ToolControl control)
    {
      OnChanged();
    }

    public void RemoveLayoutElement(NamedToolControl control)
    {
      OnChanged();
    }

    /// <summary>
    /// A window that is new here comes last.
    /// </summary>
    public void UpdateToolWindowLayout(IToolWindow toolWindow)
    {
      if (!myToolWindows.Contains(toolWindow))
        myToolWindows.Add(toolWindow);
      OnChanged();
    }

    /// <summary>
    /// The new window takes the old one's place.
    /// </summary>
    public void SubstituteToolWindow(IToolWindow oldToolWindow, IToolWindow newToolWindow)
    {
      int index = oldToolWindow == null ? -1 : myToolWindows.IndexOf(oldToolWindow);
      myToolWindows.Remove(newToolWindow);
      if (index == -1)
        myToolWindows.Add(newToolWindow);
      else
        myToolWindows[myToolWindows.IndexOf(oldToolWindow)] = newToolWindow;
      OnChanged();
    }

    public void RemoveToolWindowLayout(IToolWindow toolWindow)
    {
      myToolWindows.Remove(toolWindow);
      OnChanged();
    }

    /// <summary>
    /// The windows that are in a holder.
    /// </summary>
    public IToolWindow[] ToolWindows
    {
      get
      {
        ArrayList result = new ArrayList();
        foreach (IToolWindow toolWindow in myToolWindows)
        {
          if (toolWindow.Holder != null && !((Control) toolWindow).IsDisposed)
            result.Add(toolWindow);
        }
        return (IToolWindow[]) result.ToArray(typeof (IToolWindow));
      }
    }

    public ToolWindowLayout[] Layouts
    {
      get
      {
        IToolWindow[] toolWindows = ToolWindows;
        if (myInternalLayouts == null)
          myInternalLayouts = new Hashtable();
        foreach (IToolWindow toolWindow in toolWindows)
        {
          if (!myInternalLayouts.ContainsKey(toolWindow))
            myInternalLayouts[toolWindow] = GetLayout((ToolControl) toolWindow);
        }
        ToolWindowLayout[] layouts = new ToolWindowLayout[toolWindows.Length];
        for (int i = 0; i < toolWindows.Length; i++)
          layouts[i] = GetToolWindowLayout(toolWindows[i], (AbsoluteLayout) myInternalLayouts[toolWindows[i]]);
        return layouts;
      }
    }

    private static ToolWindowLayout GetToolWindowLayout(IToolWindow toolWindow, AbsoluteLayout layout)
    {
      FloatingToolWindow floating = toolWindow.Holder as FloatingToolWindow;
      if (floating != null)
        return new FloatingLayout(layout, floating.FloatingOpacity, floating.Location, floating.Size);
      OnSideToolWindow onSide = toolWindow.Holder as OnSideToolWindow;
      if (onSide != null)
        return new OnSideLayout((ESide) onSide.Side, layout, 1.0, Point.Empty, onSide.Size);
      return new EditorTabLayout(layout, 1.0, Point.Empty, Size.Empty);
    }

    /// <summary>
    /// The layout of what the control shows; null for nothing.
    /// </summary>
    public static AbsoluteLayout GetLayout(ToolControl control)
    {
      NamedToolControl named = control as NamedToolControl;
      if (named != null)
      {
        AbsoluteLayout inner = named.ToolControl == null ? null : GetLayout(named.ToolControl);
        ToolItem item = named.ToolItem;
        if (item == null)
          return inner;
        if (item.Tool is ToolContainer)
          return new ContainerLayout(item.Id, inner);
        return new SingleToolContentLayout(item.Id);
      }

      TabbedPane tabbedPane = control as TabbedPane;
      if (tabbedPane != null)
      {
        ArrayList tabs = new ArrayList();
        ITabPage[] pages = tabbedPane.TabControl.Pages;
        for (int i = 0; i < tabbedPane.TabControl.PageCount; i++)
        {
          AbsoluteLayout tab = GetLayout((ToolControl) pages[i]);
          if (tab != null)
            tabs.Add(tab);
        }
        return new TabbedLayout((AbsoluteLayout[]) tabs.ToArray(typeof (AbsoluteLayout)));
      }

      SplitPane splitPane = control as SplitPane;
      if (splitPane != null)
      {
        int count = splitPane.SplitPaneControl.ItemCount;
        AbsoluteLayout[] panels = new AbsoluteLayout[count];
        double[] sizes = new double[count];
        for (int i = 0; i < count; i++)
        {
          panels[i] = GetLayout(splitPane.GetItem(i).ToolControl);
          sizes[i] = splitPane.GetItem(i).Percent;
        }
        return new SplittedLayout(splitPane.IsHorizontal, panels, sizes);
      }
      return null;
    }
  }
}
