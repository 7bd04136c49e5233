/*
 * Hosts search results as tabs, one per result window, and implements IFindWindowsManager.
 * GetWindow looks up the factory registered for a search type and lets a new window render the
 * results. It then either opens a new tab (AddPanel) or replaces the content of the selected tab
 * (FillPanel). myWindows maps each window to its TabPage while each page's Tag points back to its
 * window, so both must be updated together whenever tabs are added, refilled or closed.
 * mySelectedIndex remembers the previously selected tab so its window can be told it lost focus
 * when the selection changes, and Initialize must be called to route editor next/previous moves
 * into the selected window.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.UI;
using MelbeTra.FindResults.Views.Nodes;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra.FindResults
{
  public class FindResultsPanel : UserControl, IFindWindowsManager
  {
    /// <summary>
    /// Keyed by SearchType; the values are FindResultsWindowFactory instances stored by
    /// RegisterFactory and read by GetWindow.
    /// </summary>
    private Hashtable myFactories = new Hashtable();
    /// <summary>
    /// Maps each IFindResultWindow to the TabPage that hosts it; CloseWindow ignores any window not
    /// found here.
    /// </summary>
    private Hashtable myWindows = new Hashtable();
    /// <summary>
    /// Index of the tab that was selected before the current change, or -1 when no window should be
    /// notified; read and then overwritten by findResultsTabs_SelectedIndexChanged.
    /// </summary>
    private int mySelectedIndex = -1;


    private TabControl findResultsTabs;
    private ContextMenu tabContextMenu;
    private MenuItem closeAllTabsMenuItem;
    private MenuItem closeTabMenuItem;
    private MenuItem closeAllTabsButCurrentMenuItem;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public FindResultsPanel()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }
    
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );        
    }

    /// <summary>
    /// Runs on editor next/previous moves. It steps the selected tab's window by one result, then
    /// brings forward the first editor already open on the new node's document, if there is one.
    /// Nothing is opened when the document has no editor. Nothing happens when no tab is selected
    /// or when the tab's Tag is not a result window.
    /// </summary>
    private void OnMovement(object sender, EditorMoveEventArgs e)
    {
      if (findResultsTabs.SelectedTab == null)
        return;

      IFindResultWindow window = findResultsTabs.SelectedTab.Tag as IFindResultWindow;
      if (window != null)
      {
        TipsManager.Instance.FeatureIsUsed("FindResults.NextPrevOccurence");

        if (e.Action == EditorMoveAction.Prev)
          window.MovePrev();
        else
          window.MoveNext();

        // Only navigable nodes that have a project item lead to an editor being shown.
        INavigable navigable = window.Node as INavigable;

        if (navigable != null)
        {
          var item = navigable.ProjectItem;
          if (item == null)
            return;

          IEditor documentEditor = null;
 
          IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(item);
          IEditor[] editors = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.GetEditors(document);

          if (editors.Length>0)
            documentEditor = editors[0];

          if (documentEditor != null)
            documentEditor.Show();
        }
      }
    }

    private void InitializeComponent()
    {
      this.findResultsTabs = new System.Windows.Forms.TabControl();
      this.tabContextMenu = new System.Windows.Forms.ContextMenu();
      this.closeTabMenuItem = new System.Windows.Forms.MenuItem();
      this.closeAllTabsMenuItem = new System.Windows.Forms.MenuItem();
      this.closeAllTabsButCurrentMenuItem = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // findResultsTabs
      // 
      this.findResultsTabs.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left 
        | System.Windows.Forms.AnchorStyles.Right;
      this.findResultsTabs.Location = new System.Drawing.Point(0, 0);
      this.findResultsTabs.Name = "findResultsTabs";
      this.findResultsTabs.SelectedIndex = 0;
      this.findResultsTabs.Size = new System.Drawing.Size(616, 160);
      this.findResultsTabs.TabIndex = 0;
      this.findResultsTabs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.findResultsTabs_MouseUp);
      this.findResultsTabs.SelectedIndexChanged += new System.EventHandler(this.findResultsTabs_SelectedIndexChanged);
      // 
      // tabContextMenu
      // 
      this.tabContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.closeTabMenuItem,
                                                                                   this.closeAllTabsMenuItem,
                                                                                   this.closeAllTabsButCurrentMenuItem});
      this.tabContextMenu.Popup += new System.EventHandler(this.tabContextMenu_Popup);
      // 
      // closeTabMenuItem
      // 
      this.closeTabMenuItem.Index = 0;
      this.closeTabMenuItem.Text = "Close";
      this.closeTabMenuItem.Click += new System.EventHandler(this.menuItem1_Click);
      // 
      // closeAllTabsMenuItem
      // 
      this.closeAllTabsMenuItem.Index = 1;
      this.closeAllTabsMenuItem.Text = "Close All";
      this.closeAllTabsMenuItem.Click += new System.EventHandler(this.closeAllTabsMenuItem_Click);
      // 
      // closeAllTabsButCurrentMenuItem
      // 
      this.closeAllTabsButCurrentMenuItem.Index = 2;
      this.closeAllTabsButCurrentMenuItem.Text = "Close All but This";
      this.closeAllTabsButCurrentMenuItem.Click += new System.EventHandler(this.closeAllTabsButCurrentMenuItem_Click);
      // 
      // FindResultsPanel
      // 
      this.CausesValidation = false;
      this.Controls.Add(this.findResultsTabs);
      this.Name = "FindResultsPanel";
      this.Size = new System.Drawing.Size(616, 160);
      this.ResumeLayout(false);

    }

    #region IFindWindowsManager Members

    public void RegisterFactory (SearchType type, FindResultsWindowFactory factory)
    {
      if (factory == null)
        throw new ArgumentNullException ("factory");

      // The indexer replaces any factory already registered for the same type instead of throwing.
      myFactories[type] = factory;
    }

    /// <summary>
    /// Creates a tab and records it in both directions (myWindows and Tag). It sizes the window's
    /// control to the page and anchors it so the control tracks resizes. Selecting the new page
    /// raises SelectedIndexChanged, which notifies the previously selected window that it lost
    /// focus.
    /// </summary>
    private TabPage AddPanel (string title, IFindResultWindow window)
    {
      TabPage page = new TabPage (title);

      // Hashtable.Add throws if the same window is added twice.
      myWindows.Add(window, page);
      page.Tag = window;

      findResultsTabs.TabPages.Add (page);
      page.Controls.Add (window.Control);
      window.Control.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left | AnchorStyles.Right;
      window.Control.Size = page.Size;
      findResultsTabs.SelectedTab = page;

      return page;
    }

    /// <summary>
    /// Reuses the selected tab for a new window. The previous window is closed and its entry in
    /// myWindows removed; the page's title is not changed.
    /// </summary>
    private TabPage FillPanel (string title, IFindResultWindow window)
    {
      if (findResultsTabs.SelectedTab != null)
      {
        TabPage page = findResultsTabs.SelectedTab;
        IFindResultWindow oldWindow = page.Tag as IFindResultWindow;
        if (oldWindow != null)
        {
          oldWindow.NotifyLostFocus();
          oldWindow.NotifyClose();
          myWindows.Remove(oldWindow);
        }
        // The old control is taken off the page before it is disposed, so the page no longer holds
        // a disposed control.
        page.Controls.Clear();
        if (oldWindow != null && oldWindow.Control != null)
          oldWindow.Control.Dispose();

        // The indexer is used here, so re-filling with a window already in the map overwrites its
        // entry instead of throwing.
        myWindows[window] = page;
        page.Tag = window;

        page.Controls.Add(window.Control);
        window.Control.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom)
          | AnchorStyles.Left | AnchorStyles.Right;
        window.Control.Size = page.Size;
        return page;
      }
      else
      {
        // With no selected tab there is nothing to reuse, so a new tab is opened.
        return AddPanel(title, window);
      }
    }

    private void closeTab_Click(object o, EventArgs e)
    {
      if (findResultsTabs.SelectedTab != null)
      {
        IFindResultWindow window = (IFindResultWindow) findResultsTabs.SelectedTab.Tag;
        CloseWindow (window);
      }
    }

    public IFindResultWindow CurrentWindow
    {
      get 
      {
        if (findResultsTabs.SelectedTab != null)
          return (IFindResultWindow) findResultsTabs.SelectedTab.Tag;
        return null;
      }
    }

    public void ExecuteSearch (ISearch search, object[] results)
    {
      GetWindow (SearchType.Search, search, true, results);
    }

    /// <summary>
    /// Returns without effect for a null window, a window not in myWindows, or a page no longer in
    /// the tab control. If the closed tab is the one remembered in mySelectedIndex, the index is
    /// cleared first; otherwise the SelectedIndexChanged raised by the removal would notify
    /// whichever page has shifted into that index. After removal, focus goes to the first control
    /// of the newly selected tab, and the tool window is hidden once no tabs remain.
    /// </summary>
    public void CloseWindow (IFindResultWindow window)
    {
      if (window == null)
      {
        return;
      }

      if (!myWindows.Contains(window))
        return;

      TabPage page = (TabPage) myWindows[window];
      if (page == null)
        return;

      if (!findResultsTabs.TabPages.Contains(page))
        return;

      if (page != null)
      {
        if (findResultsTabs.TabPages.IndexOf(page) == mySelectedIndex)
        {
          mySelectedIndex = -1;
        }

        // The window is notified before its page is removed, in the same order FillPanel uses for
        // the window it replaces.
        window.NotifyLostFocus();
        window.NotifyClose();

        findResultsTabs.TabPages.Remove(page);
        myWindows.Remove(window);

        if (findResultsTabs.SelectedTab != null)
          findResultsTabs.SelectedTab.Controls[0].Focus();
      }
      if (findResultsTabs.TabCount == 0)
      {
        UIManager.Instance.FindResultsToolWindow.Hide();
      }
    }

    /// <summary>
    /// A new window is created on every call. If ShowResults returns false, a "no usages" message
    /// box is shown and null is returned without adding or changing any tab. Otherwise createNew
    /// chooses between opening a new tab and reusing the selected one. Throws ArgumentException
    /// when no factory is registered for the type.
    /// </summary>
    public IFindResultWindow GetWindow (SearchType type, ISearch search, bool createNew, object[] results)
    {
      FindResultsWindowFactory factory = myFactories[type] as FindResultsWindowFactory;
      if (factory == null)
        throw new ArgumentException ("No factories registered for " + type.ToString() + " search type");

      IFindResultWindow window = null;
      window = factory.CreateWindow (this);
      if (!window.ShowResults (search, results))
      {
        WindowUtil.ShowMessageBox (Resources.Messages.GetMessage("IDS_NO_USAGES_FOUND"), "Find Usages", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return null;
      }
      else
      {
        if (createNew)
        {
          AddPanel(search.Title, window);
        }
        else
        {
          FillPanel(search.Title, window);
        }

        window.Control.Focus();
        return window;
      }
    }
    #endregion

    private void menuItem1_Click(object sender, System.EventArgs e)
    {
      if (findResultsTabs.SelectedTab != null)
        CloseWindow((IFindResultWindow) findResultsTabs.SelectedTab.Tag);
    }

    private void closeAllTabsMenuItem_Click(object sender, System.EventArgs e)
    {
      foreach (TabPage page in findResultsTabs.TabPages)
      {
        IFindResultWindow window = (IFindResultWindow) page.Tag;
        CloseWindow (window);
      }
    }

    /// <summary>
    /// Each pass closes one tab other than the current one and breaks out of the foreach at once,
    /// so TabPages is never enumerated after it has changed. The while loop repeats until one tab
    /// is left.
    /// </summary>
    private void closeAllTabsButCurrentMenuItem_Click(object sender, System.EventArgs e)
    {
      TabPage currentTab = findResultsTabs.SelectedTab;

      while (findResultsTabs.TabPages.Count > 1)
      {
        foreach (TabPage page in findResultsTabs.TabPages)
          if (page != currentTab)
          {
            IFindResultWindow window = (IFindResultWindow) page.Tag;
            CloseWindow (window);
            break;
          }
      }
    }

    private void tabContextMenu_Popup(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Right-click handler: hit-tests each tab header with GetTabRect; a click outside every header
    /// shows no menu.
    /// </summary>
    private void findResultsTabs_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Button==System.Windows.Forms.MouseButtons.Right) 
      {
        Point p = new Point(e.X, e.Y);
        TabPage page = null;
        for (int i = 0; i < findResultsTabs.TabPages.Count; i++)
        {
          if (findResultsTabs.GetTabRect(i).Contains(p)) 
          {
            page = findResultsTabs.TabPages[i];
            break;
          }
        }

        if (page != null)
        {
          // The tab that was hit is selected so the menu acts on it, and the menu is placed at the
          // point where the click landed.
          findResultsTabs.SelectedTab = page;
          tabContextMenu.Show (findResultsTabs, p);
        }
      }
    }

    /// <summary>
    /// mySelectedIndex still holds the old selection here. For example, moving from tab 0 to tab 2
    /// notifies the window on tab 0 and then stores 2. The bounds check skips notification when the
    /// old index no longer exists after tabs were removed.
    /// </summary>
    private void findResultsTabs_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (mySelectedIndex >= 0 && findResultsTabs.TabPages.Count > mySelectedIndex)
      {
        ((IFindResultWindow) findResultsTabs.TabPages[mySelectedIndex].Tag).NotifyLostFocus();
      }

      mySelectedIndex = findResultsTabs.SelectedIndex;
    }

      /// <summary>
      /// Registers OnMovement with the editor actions manager; until this is called, next/previous
      /// moves do not reach the result windows.
      /// </summary>
      public void Initialize()
      {
        EditorActionsManager.Instance.AddMovementHandler (null, OnMovement);
      }

    #region IFindWindowsManager Members

      /// <summary>
      /// Forwards to Control.ContainsFocus, which is true when this panel or any of its child
      /// controls has input focus.
      /// </summary>
      bool IFindWindowsManager.ContainsFocus
      {
          get { return ContainsFocus; }
      }

    #endregion
  }
}
