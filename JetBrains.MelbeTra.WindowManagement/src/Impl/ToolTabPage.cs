/*
 * A NamedToolControl that is its own tab page content, with a ToolTabCaption as its header. New
 * converts any ToolControl, moving a NamedToolControl's item and child into a fresh page. The page
 * tracks the TabPageX hosting it and reports that host's reparenting to the layout manager, and it
 * counts its tool item as visible only while it is the selected page.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.TabControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Tab page added to editor tabbed pane for embedding tool windows.
  /// It can transition into <see cref="ToolWindowTabPage"/> when the tool
  /// becomes a floating tool window.
  /// </summary>
  internal class ToolTabPage : NamedToolControl, ITabPage, ITabDragDropObject, IDragDropObject
  {
    public ToolTabPage(ToolItem toolItem, ToolControl toolControl)
    {
      // Both fields are cleared before InternalConstruct so UpdateCaption skips any title change
      // during construction; the caption is built afterwards because it reads this page's title
      // and image.
      myTabCaption = null;
      myTabPage = null;
      InternalConstruct(null, toolItem, toolControl);
      myTabCaption = new ToolTabCaption(this);

      Control control = this;
      control.BackColor = Color.Transparent;
    }

    protected ToolTabCaption myTabCaption;
    private TabPageX myTabPage;

    /// <summary>
    /// Converts one control to another if called.
    /// </summary>
    /// <param name="control">Control to convert.</param>
    /// <returns>
    /// <see cref="ToolTabPage"/> or <see cref="ToolWindowTabPage"/> instance
    /// representing the converted control.
    /// </returns>
    public static ToolTabPage New(ToolControl control)
    {
      ToolTabPage tab = control as ToolTabPage;

      // An existing ToolTabPage, including a ToolWindowTabPage, is returned unchanged.
      if (tab != null)
      {
        return tab;
      }

      ToolItem item = null;
      ToolControl child = control;
      NamedToolControl named = control as NamedToolControl;

      if (named != null)
      {
        item = named.ToolItem;
        child = named.ToolControl;
        // ReleaseAll runs before the new page is built, so the item and child are moved into it.
        named.ReleaseAll();
      }

      return new ToolTabPage(item, child);
    }

    #region ITabPage, ITabDragDropObject Members

    #region ITabPage

    public ITabCaption TabCaption
    {
      get { return myTabCaption; }
    }

    // We are it
    public Control TabContent
    {
      get { return this; }
    }

    #endregion

    #region ITabDragDropObject

    public IDragDropObject DragDropObject
    {
      get
      {
        // Return null to prevent the ToolTabPage from being dragged
        return null;
      }
    }

    #endregion

    public ITabControl TabControl
    {
      // The parent is the hosting TabPageX and its parent the tab control; null when unparented or
      // the grandparent is not an ITabControl.
      get { return Parent == null ? null : Parent.Parent as ITabControl; }
    }

    #endregion

    public ITabPage TabPage
    {
      get { return this; }
    }

    public override void AddNearByTab(ToolControl control, bool before)
    {
      // The layout manager records the insertion first, then the pane inserts the control before
      // or after this page.
      TabbedPane tabbedPane = (TabbedPane) ToolControlHolderUtil.ParentToolControlHolder(this);
      WindowManagerBase.Instance.LayoutManager.InsertTabPage(tabbedPane, this, control, before);
      tabbedPane.InsertToolControl(control, this, before);
    }

    protected void UpdateCaption()
    {
      if (myTabCaption != null)
      {
        myTabCaption.Text = ToolTitle;
        myTabCaption.Image = ToolImage;
      }
    }

    protected override void OnTitleChanged(string newValue)
    {
      UpdateCaption();
    }

    public override void ShowControl()
    {
      TabControl.SelectedPage = this;
    }

    internal bool OnClose()
    {
      Logger.Assert(CanClose);
      // Returns the tool's RaiseClosing result, so the caller can decide whether closing
      // continues.
      return ToolItem.Tool.RaiseClosing();
    }

    // No special sizing required for tab pages    
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }

    protected override void OnParentChanged()
    {
      if (Parent != null)
      {
        // The handler is unsubscribed from the previous host first, so only one host's
        // ParentChanged reaches it; the cast throws if the new parent is not a TabPageX.
        if (myTabPage != null)
        {
          myTabPage.ParentChanged -= OnTabPageParentChanged;
        }

        myTabPage = (TabPageX) Parent;
        Parent.ParentChanged += OnTabPageParentChanged;
      }
    }

    protected virtual void OnTabPageParentChanged(object sender, EventArgs e)
    {
      WindowManagerBase.Instance.LayoutManager.AddChangedParentControl(myTabPage);
    }

    protected override void UpdateToolItemVisible()
    {
      // Visible only when shown, inside a tab control and currently selected there.
      SetToolItemVisible(Visible && TabControl != null && TabControl.SelectedPage == (ITabPage) this);
      base.UpdateToolItemVisible();
    }
  }
}
