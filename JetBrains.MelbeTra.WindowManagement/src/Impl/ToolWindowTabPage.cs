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
  /// It can transition into <see cref="ToolTabPage"/> when the tool window page
  /// becomes a non-floating tool window.
  /// </summary>
  internal class ToolWindowTabPage : ToolTabPage, IToolWindow, IToolWindowHolder
  {
    /// <summary>
    /// Each window tab page owns a button; clicking it switches between showing and hiding the
    /// page.
    /// </summary>
    protected ToolWindowTabPage(ToolItem toolItem, ToolControl toolControl) : base(toolItem, toolControl)
    {
      myButton = new ToolWindowButton(this);
      myButton.Click+=OnButtonClick;
    }

    private void OnButtonClick(object sender,EventArgs e)
    {
      if (Hidden)
        ShowWindow();
      else
        HideWindow();
    }

    /// <summary>
    /// Same conversion as ToolTabPage.New, but the layout manager's entry for the old window is
    /// moved over to the new page.
    /// </summary>
    public static new ToolWindowTabPage New(ToolControl control)
    {
      ToolWindowTabPage toolWindow = control as ToolWindowTabPage;

      if (toolWindow != null)
      {
        return toolWindow;
      }

      ToolItem item = null;
      ToolControl child = control;
      NamedToolControl named = control as NamedToolControl;

      if (named != null)
      {
        item = named.ToolItem;
        child = named.ToolControl;
        named.ReleaseAll();
      }

      toolWindow = new ToolWindowTabPage(item, child);
      WindowManagerBase.Instance.LayoutManager.SubstituteToolWindow(control as IToolWindow, toolWindow);
      WindowManagerBase.Instance.LayoutManager.UpdateToolWindowLayout(toolWindow);
      return toolWindow;
    }

    /// <summary>
    /// Replaces the old control with the new one. Used when converting
    /// tabbed and floating tool windows.
    /// </summary>
    public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // A wrapper may swap only the control it wraps. If the new control is named, the wrapper
      // takes over its type, item and control instead of nesting it.
      Logger.Assert((Type == EType.CONTAINER) || (Type == EType.WRAPPER && itemOld == myToolControl));
      RemoveToolControl();
      NamedToolControl named = itemNew as NamedToolControl;

      if (Type == EType.WRAPPER && named != null)
      {
        myType = named.Type;
        ToolItem = named.ToolItem;
        myToolControl = named.ToolControl;
        named.ReleaseAll();
        LayoutControls();
      } else
      {
        SetToolControl(itemNew);
      }

      UpdateCaption();

      // myButton is null while the base constructor runs, because the button is created only after
      // it.
      if (myButton != null)
      {
        myButton.Text = ToolName;
        myButton.Image = ToolImage;

        // Update the appearance of the tooltip
        WindowManagerBase.Instance.UpdateToolWindowFake(this);
      }
    }

    #region Fields

    private EventHandler myToolTitleChangedHandler;
    private bool myFake = false;
    private ToolWindowButton myButton = null;

    #endregion

    #region IToolWindow, IToolWindowHolder Members

    #region IToolWindow

    public bool IsFake
    {
      get { return myFake; }
      set { myFake = value; }
    }

    public IToolWindowButton Button
    {
      get { return myButton; }
    }

    public IToolWindowHolder Holder
    {
      get
      {
        // There can be only one tool window holder == the main window
        return this;
      }
    }

    private bool myHidden = false;
    private HiddenChangedHandler myHiddenChangedHandler = null;

    /// <summary>
    /// The handler runs only when the value actually changes.
    /// </summary>
    public bool Hidden
    {
      get { return myHidden; }
      set
      {
        if (myHidden != value)
        {
          myHidden = value;
          if (myHiddenChangedHandler != null)
          {
            myHiddenChangedHandler(this);
          }
        }
      }
    }

    public event HiddenChangedHandler HiddenChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myHiddenChangedHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myHiddenChangedHandler -= value; }
    }

    public IToolWindow ToolWindow
    {
      get { return this; }
    }

    public event EventHandler ToolTileChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myToolTitleChangedHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myToolTitleChangedHandler -= value; }
    }

    /// <summary>
    /// Adds the page back to the editor tab control if it is missing and selects it; the flag keeps
    /// the parent change from reaching the layout manager.
    /// </summary>
    public void ShowWindow()
    {
      if (Hidden)
      {
        myIsChangingVisibility = true;
        EditorTabbedPane tab = WindowManagerImpl.Instance.EditorTabbedPane;
        TabControlX tabControl = tab.TabControl;
        if (tabControl.GetPageIndex(this) == -1)
        {
          tabControl.AddPage(this);
        }
        tabControl.SelectedPage = this;
        Hidden = false;
        myIsChangingVisibility = false;
      }
    }

    /// <summary>
    /// Hiding takes the page out of the tab control but keeps the object, so ShowWindow can add it
    /// back.
    /// </summary>
    public void HideWindow()
    {
      if(!Hidden)
      {
        myIsChangingVisibility = true;
        EditorTabbedPane tab = WindowManagerImpl.Instance.EditorTabbedPane;
        TabControlX tabControl = tab.TabControl;
        tabControl.RemovePage(this);
        Hidden = true;
        myIsChangingVisibility = false;
      }
    }

    public void RemoveWindow()
    {
    }

    private bool myIsChangingVisibility = false;

    /// <summary>
    /// Parent changes caused by showing or hiding are not sent to the layout manager.
    /// </summary>
    protected override void OnTabPageParentChanged(object sender, EventArgs e)
    {
      if (myIsChangingVisibility == false)
      {
        base.OnTabPageParentChanged(sender, e);
      }
    }

    #endregion

    #endregion

    /// <summary>
    /// Instead of inserting a tab, the control is wrapped in a floating window at 50,50 with its
    /// current size and then docked as a tab.
    /// </summary>
    public override void AddNearByTab(ToolControl control, bool before)
    {
      ToolWindow toolWindow = Impl.ToolWindow.New(control);

      WindowManagerBase.Instance.CreateFloatingWindow(toolWindow, new Point(50, 50), control.Size);
      WindowManagerBase.Instance.DockToolWindow(toolWindow, DropType.DROP_TAB);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        WindowManagerBase.Instance.LayoutManager.RemoveToolWindowLayout(this);        
      }	

      base.Dispose(disposing);
    }

    /// <summary>
    /// This method is called on the SOURCE ToolWindowTabPage when a tab has been
    /// dropped into another window. The source control is unchanged (e.g. it's in the
    /// floating tool window)and must be updated.
    /// </summary>
    /// <param name="item">Same as <c>this</c></param>
    public override void EndRemoveItem(ToolControl item)
    {
      base.EndRemoveItem(item);
      WindowManagerBase.Instance.UpdateToolWindowFake(this);
    }

    /// <summary>
    /// Runs before a drop: the layout entry is removed first, then the page leaves the editor pane,
    /// but only if it is shown there.
    /// </summary>
    public override void BeginRemoveFromParent()
    {
      // Remove the window from the layout manager
      WindowManagerBase.Instance.LayoutManager.RemoveLayoutElement(this);
      ResetFloatingPresentation();

      // Remove our tab page from the editor tabbed pane
      if (!Hidden)
      {
        WindowManagerImpl.Instance.EditorTabbedPane.BeginRemoveItem(this);
      }
    }

    /// <summary>
    /// A hidden page lives in its default floating window, and that window is disposed here.
    /// </summary>
    public override void EndRemoveFromParent()
    {
      // Make sure someone owns the tab page
      WindowManagerImpl.Instance.EditorTabbedPane.EndRemoveItem(this);

      // Dispose the default floating tool window
      if (Hidden)
      {
        Parent.Dispose();
      }
    }

    internal override void SetToolControl(ToolControl itemNew)
    {
      base.SetToolControl(itemNew);
      if (myButton != null)
      {
        // Update the appearance of the tooltip
        WindowManagerBase.Instance.UpdateToolWindowFake(this);
      }
    }

    // Raise ToolTitleChanged so that floating tool is updated
    protected override void OnTitleChanged(string newValue)
    {
      base.OnTitleChanged(newValue);
      if (myToolTitleChangedHandler != null)
      {
        myToolTitleChangedHandler(this, EventArgs.Empty);
      }
    }
  }

}
