using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Editor tab strip that hosts tool windows as tabs; each tab page also puts a button on the
  /// floating panel.
  /// </summary>
  internal sealed class EditorTabbedPane : TabbedPane
  {
    public EditorTabbedPane() : base(new ToolControl[0])
    {
    }

    /// <summary>
    /// Returning false keeps the page open; removal goes through the window manager so the layout
    /// stays in step.
    /// </summary>
    protected override bool OnTabPageClosing(ITabControl tabControl, ITabPage tabPage)
    {
      ToolWindowTabPage toolPage = tabPage as ToolWindowTabPage;
      if (toolPage != null)
      {
        var toolItem = toolPage.ToolItem;
        if (toolItem != null)
        {
          // A page that has a tool item removes the whole tool; one without an item removes only
          // the window.
          var tool = toolItem.Tool;

          WindowManagerBase.Instance.RemoveTool(tool);
        } else
        {
          WindowManagerBase.Instance.RemoveToolWindow(toolPage);
        }

        return false;         // Don't close the page
      }

      return true;
    }

    /// <summary>
    /// Every new tab gets a matching button on the floating panel, which EndRemoveItem and
    /// SubstituteItem take away again.
    /// </summary>
    public override ITabPage CreateTabPage(ToolControl control)
    {
      ToolWindowTabPage tab = ToolWindowTabPage.New(control);
      WindowManagerImpl.Instance.FloatingPanel.AddButton((ToolWindowButton) tab.Button);
      return tab;
    }

    // This is called after the tab page has been dropped into another floating window
    public override void EndRemoveItem(ToolControl item)
    {
      ToolWindowTabPage tab = (ToolWindowTabPage)item;
      ((ToolWindowButton) tab.Button).RemoveFromParent();  // Remove the button from the floating panel
    }

    // Remove the old tab page and substitute the new one
    public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // The button is dropped before the base swap, and the fake state is refreshed only after the
      // new tab is in place.
      var tabOld = (ToolWindowTabPage) itemOld;

      ((ToolWindowButton) tabOld.Button).RemoveFromParent();   // Remove from floating panel
      base.SubstituteItem(itemOld, itemNew);
      WindowManagerBase.Instance.UpdateToolWindowFake(tabOld);      // Update after done adding the new tab
    }

    protected override void OnParentChanged()
    {
    }

    protected override void OnDispose()
    {
    }

    #region DragDropObject

    /// <summary>
    /// Returns null, meaning no drop, when the dragged control is this pane or sits inside it.
    /// </summary>
    public override DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
    {
      Control draggedControl = src as Control;

      if (DragDropUtils.IsParentControl(draggedControl, this))
      {
        return null;
      }

      Rectangle ourScreenRect = RectangleToScreen(new Rectangle(Point.Empty, myTabControl.Size));
      Rectangle tabRectScreen;

      // With no pages the drop zone is a strip at the top, 20 high and at most 100 wide; a
      // 300-wide pane gives 100 and a 150-wide pane gives 75.
      if (myTabControl.PageCount == 0)
      {
        if (point.Y > 20)
        {
          return null;          // Tab control caption height!!!
        }

        tabRectScreen = RectangleToScreen(new Rectangle(0, 0, Math.Min(100, ourScreenRect.Width / 2), 20));
      } else
      {
        // With pages, the drop zone runs from the right edge of the last tab to the right edge of
        // the pane.
        tabRectScreen = RectangleToScreen(myTabControl.GetTabRect(myTabControl.PageCount - 1));
        tabRectScreen.X += tabRectScreen.Width;
        tabRectScreen.Width = ourScreenRect.Right - tabRectScreen.Left;

        if (!tabRectScreen.Contains(PointToScreen(point)))
        {
          return null;
        }
      }

      // Restrict to control height
      int delta = tabRectScreen.Bottom - ourScreenRect.Y;
      // Shrinks the frame so it starts below the tab strip; Y moves down by delta and Height drops
      // by the same amount.
      ourScreenRect.Height -= delta;
      ourScreenRect.Y += delta;

      return new UIDragDropPresentation(DropType.DROP_TAB, new TargetFrame(DropType.DROP_TOP, ourScreenRect, tabRectScreen));
    }

    /// <summary>
    /// Wraps the dragged control in a ToolWindow and docks it as a tab, bracketed by Begin and
    /// EndRemoveFromParent.
    /// </summary>
    public override void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
    {
      NamedToolControl control = (NamedToolControl) src;

      // This has the advantage of not changing the layout at all (Restore button is still visible, etc..)
      control.BeginRemoveFromParent();
      ToolWindow toolWindow = ToolWindow.New(control);
      WindowManagerBase.Instance.DockToolWindow(toolWindow, DropType.DROP_TAB);
      control.EndRemoveFromParent();
    }

    #endregion
  }
}
