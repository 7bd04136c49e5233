/*
 * Implements tool window content. Plain content carries a control, text and visibility, and tab
 * content can also veto or report closing. A tabbed container uses a tab strip as its own control,
 * and an abstract frame hosts one content in a pad control. TabContentCollection keeps a list of
 * tabs in step with the strip's pages through a two-way map, forwarding each content's text and
 * control to its page and each page's closing back to its content. Show and activate requests go
 * up the holder chain from tab to container to frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.WindowManagement.Actions;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Every change goes through InsertContent or RemoveContent, so the list and the content-page map
  /// stay in step, and Insert and Remove also update the strip's Pages at the same index.
  /// </summary>
  public class TabContentCollection : IList<IToolWindowTabContent>
  {
    private ToolWindowContentWithTabs myContentWithTabs;
    private List<IToolWindowTabContent> myContents = new List<IToolWindowTabContent>();
    /// <summary>
    /// Page events use the map to find their content through GetContent, and content events use it
    /// to find their page through GetPage.
    /// </summary>
    private Util.BidirectionalMap<IToolWindowTabContent, TabStripPage> myContentToPageMap =
      new Util.BidirectionalMap<IToolWindowTabContent, TabStripPage>();

    public TabContentCollection(ToolWindowContentWithTabs contentWithTabs)
    {
      myContentWithTabs = contentWithTabs;
    }

    /// <summary>
    /// Makes the container the content's holder, wraps its control and text in a new page, records
    /// the pair and subscribes to both. It does not put the page on the strip; Insert does that
    /// next.
    /// </summary>
    private void InsertContent(IToolWindowTabContent content, int index)
    {
      content.Holder = myContentWithTabs;

      TabStripPage page = new TabStripPage(content.Control, content.Text);
      myContentToPageMap.SetMapping(content, page, true);
      // An index equal to Count appends. For example, with 3 tabs, index 3 adds at the end, while
      // index 1 shifts the old second and third tabs right.
      if (index == myContents.Count)
        myContents.Add(content);
      else
        myContents.Insert(index, content);

      // All four subscriptions made here are undone in RemoveContent.
      content.TextChanged += OnContentTextChanged;
      content.ControlChanged += OnContentControlChanged;

      page.Closing += OnPageClosing;
      page.Closed += OnPageClosed;
    }

    /// <summary>
    /// Runs after a page has closed: it notifies the content first, then unhooks it and drops it
    /// from the list and map. Unlike Remove, this path does not touch the strip's Pages itself.
    /// </summary>
    private void OnPageClosed(object sender, EventArgs e)
    {
      TabStripPage page = (TabStripPage) sender;

      IToolWindowTabContent content = GetContent(page);
      content.OnClosed();

      RemoveContent(content);
    }

    /// <summary>
    /// The content can veto a close: when CanClose is false, Cancel is set so the page is asked to
    /// stay open.
    /// </summary>
    private void OnPageClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      TabStripPage page = (TabStripPage) sender;
      IToolWindowTabContent content = GetContent(page);
      e.Cancel = !content.CanClose();
    }

    /// <summary>
    /// Keeps the page showing the content's current control when the content swaps it.
    /// </summary>
    private void OnContentControlChanged(object sender, EventArgs e)
    {
      IToolWindowTabContent content = (IToolWindowTabContent) sender;
      TabStripPage page = GetPage(content);
      page.ContentControl = content.Control;
    }

    private void OnContentTextChanged(object sender, EventArgs e)
    {
      IToolWindowTabContent content = (IToolWindowTabContent) sender;
      TabStripPage page = GetPage(content);
      // The caption is rebuilt from the new text but keeps the previous RichText's formatting
      // parameters.
      page.RichText = new RichText(content.Text, page.RichText.Parameters);
    }

    /// <summary>
    /// Reverses InsertContent: it unsubscribes both sides, clears the holder and drops the content
    /// from the list and the map. The asserted page must still be mapped when this runs.
    /// </summary>
    private void RemoveContent(IToolWindowTabContent content)
    {
      TabStripPage page = GetPage(content);
      Util.Logger.Assert(page != null);

      content.TextChanged -= OnContentTextChanged;
      content.ControlChanged -= OnContentControlChanged;

      page.Closing -= OnPageClosing;
      page.Closed -= OnPageClosed;

      content.Holder = null;

      myContents.Remove(content);
      myContentToPageMap.RemoveMapping(content, page);
    }

    public TabStripPage GetPage(IToolWindowTabContent content)
    {
      return myContentToPageMap.GetRightByLeft(content);
    }

    public IToolWindowTabContent GetContent(TabStripPage page)
    {
      return myContentToPageMap.GetLeftByRight(page);
    }

    #region Implementation of IEnumerable

    public IEnumerator<IToolWindowTabContent> GetEnumerator()
    {
      return myContents.GetEnumerator();
    }

    #endregion

    #region Implementation of IEnumerable

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return myContents.GetEnumerator();
    }

    #endregion

    #region Implementation of ICollection<IToolWindowTabContent>

    /// <summary>
    /// Inserting at Count puts a new tab at the end of both the list and the strip.
    /// </summary>
    public void Add(IToolWindowTabContent item)
    {
      Insert(Count, item);
    }

    /// <summary>
    /// Each pass removes the last tab, so Count drops by one per pass until it reaches zero.
    /// </summary>
    public void Clear()
    {
      while (myContents.Count > 0)
      {
        Remove(myContents[Count - 1]);
      }
    }

    public bool Contains(IToolWindowTabContent item)
    {
      return myContents.Contains(item);
    }

    public void CopyTo(IToolWindowTabContent[] array, int arrayIndex)
    {
      myContents.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Takes the page off the strip first, then unhooks the content. Unlike a user close, this path
    /// does not call CanClose or OnClosed.
    /// </summary>
    public bool Remove(IToolWindowTabContent item)
    {
      TabStripPage page = GetPage(item);
      myContentWithTabs.TabControl.Pages.Remove(page);

      RemoveContent(item);
      return true;
    }

    public int Count
    {
      get { return myContents.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    #endregion

    #region Implementation of IList<IToolWindowTabContent>

    public int IndexOf(IToolWindowTabContent item)
    {
      return myContents.IndexOf(item);
    }

    public void Insert(int index, IToolWindowTabContent item)
    {
      // InsertContent creates the page, so it must run before GetPage can return that page for the
      // strip insert at the same index.
      InsertContent(item, index);
      myContentWithTabs.TabControl.Pages.Insert(index, GetPage(item));
    }

    public void RemoveAt(int index)
    {
      Remove(myContents[index]);
    }

    public IToolWindowTabContent this[int index]
    {
      get { return myContents[index]; }
      // Replacing a tab removes the old one at that index and inserts the new one there. The old
      // content is unhooked without OnClosed, and the new one gets a fresh page.
      set
      {
        RemoveAt(index);
        Insert(index, value);
      }
    }

    #endregion
  }

  /// <summary>
  /// Basic content: TextChanged fires only when the string value differs, and ControlChanged fires
  /// only when a different control instance is assigned. Holders push visibility in through
  /// OnVisibleChanged.
  /// </summary>
  public class ToolWindowContent : IToolWindowContent
  {
    public ToolWindowContent(Control control, string text)
    {
      myControl = control;
      myText = text;
    }

    private Control myControl;
    private string myText;
    private IToolWindowContentHolder myHolder;

    public IToolWindowContentHolder Holder
    {
      get { return myHolder; }
      set { myHolder = value; }
    }

    public virtual string Text
    {
      get { return myText; }
      set
      {
        if (myText != value)
        {
          myText = value;
          RaiseTextChanged();
        }
      }
    }

    public event EventHandler TextChanged;

    protected void RaiseTextChanged()
    {
      if (TextChanged != null)
        TextChanged(this, EventArgs.Empty);
    }

    public Control Control
    {
      get { return myControl; }
      set
      {
        if (myControl == value)
          return;
        myControl = value;
        RaiseControlChanged();
      }
    }

    public event EventHandler ControlChanged;

    protected void RaiseControlChanged()
    {
      if (ControlChanged != null)
        ControlChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Holders such as frames and the tabbed container call this. The flag is stored before
    /// VisibleChanged is raised, so handlers already read the new Visible value.
    /// </summary>
    public virtual void OnVisibleChanged(bool visible)
    {
      myVisible = visible;
      if (VisibleChanged != null)
        VisibleChanged(this, EventArgs.Empty);
    }

    public bool Visible
    {
      get { return myVisible; }
    }

    public EventHandler VisibleChanged;

    private bool myVisible;
  }

  /// <summary>
  /// Container content whose Control is the MyTabStripControl created in the constructor. It is the
  /// holder for its tabs and is itself held by a frame.
  /// </summary>
  public class ToolWindowContentWithTabs : ToolWindowContent, IToolWindowContentWithTabs
  {
    #region Implementation

    /// <summary>
    /// This cast is valid as long as Control still holds the strip that the constructor passed to
    /// the base class.
    /// </summary>
    internal MyTabStripControl TabControl
    {
      get { return (MyTabStripControl) Control; }
    }

    public ToolWindowContentWithTabs() : base(new MyTabStripControl(), string.Empty)
    {
      // myTabs must exist before the handler is attached, because OnActiveTabChanged reads
      // SelectedTab, which goes through myTabs.
      myTabs = new TabContentCollection(this);
      TabControl.ActivePageChanged += OnActiveTabChanged;
    }

    public Control EmptyControl
    {
      get { return TabControl.EmptyControl; }
      set { TabControl.EmptyControl = value; }
    }

    /// <summary>
    /// The tab last seen as active, kept so it can be detached when the strip's active page
    /// changes.
    /// </summary>
    private IToolWindowTabContent mySelectedTab;

    /// <summary>
    /// Order matters. The old tab is told it is hidden and is unhooked before the new one is read
    /// and its text copied into Text; then the new tab is hooked and told it is visible. For
    /// example, switching from A to B calls A.OnVisibleChanged(false), sets Text to B's text, then
    /// calls B.OnVisibleChanged(true).
    /// </summary>
    private void OnActiveTabChanged(object sender, EventArgs e)
    {
      DetachSelectedTab();

      mySelectedTab = SelectedTab;
      OnSelectedTabTextChanged(mySelectedTab, EventArgs.Empty);

      AttachSelectedTab();

      // no tabs. hide me
      if (TabControl.Pages.Count == 0)
      {
        IToolWindowFrame frame = WindowManager.Instance.GetToolWindowFrame(this);
        frame.Close();
      }
    }


    private void AttachSelectedTab()
    {
      if (mySelectedTab == null)
        return;

      mySelectedTab.TextChanged += OnSelectedTabTextChanged;
      mySelectedTab.OnVisibleChanged(true);
    }

    private void DetachSelectedTab()
    {
      if (mySelectedTab == null)
        return;

      mySelectedTab.OnVisibleChanged(false);
      mySelectedTab.TextChanged -= OnSelectedTabTextChanged;
    }

    /// <summary>
    /// Serves as a handler and is also called directly. It ignores sender and copies the current
    /// selected tab's text, or an empty string when none is selected, into Text, which raises
    /// TextChanged only if the value differs.
    /// </summary>
    private void OnSelectedTabTextChanged(object sender, EventArgs e)
    {
      Text = mySelectedTab != null ? mySelectedTab.Text : string.Empty;
    }

    /// <summary>
    /// The strip also provides action data and context menu ids. It publishes itself and the page
    /// under the mouse so the tab close actions can find them.
    /// </summary>
    internal class MyTabStripControl : TabStripControl, IDataProvider, IContextMenuProvider
    {
      /// <summary>
      /// The page under the mouse when the context-menu key was last requested; TAB_STRIP_PAGE
      /// returns this value.
      /// </summary>
      private TabStripPage myCurrentPage;

      public MyTabStripControl()
      {
        CloseOnMiddleClick = true;
      }

      /// <summary>
      /// myCurrentPage is updated only when the context-menu key is requested. Later TAB_STRIP_PAGE
      /// requests return the page hit-tested at that moment.
      /// </summary>
      public object GetData(IDataConstant dataConstant)
      {
        if (dataConstant == TabControlDataConstants.TAB_STRIP_CONTROL)
          return this;
        if (dataConstant == TabControlDataConstants.TAB_STRIP_PAGE)
          return myCurrentPage;

        if (dataConstant == ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT)
        {
          // MousePosition is in screen coordinates, so it is converted to client coordinates
          // before the hit test.
          Point p = PointToClient(MousePosition);
          myCurrentPage = PointToPage(p);
          return this;
        }
        return null;
      }

      #region Implementation of IContextMenuProvider

      public Control Control
      {
        get { return this; }
      }

      /// <summary>
      /// The hit test uses the current mouse position, not the mousePosition argument. Empty strip
      /// area yields null instead of the tab menu id.
      /// </summary>
      public string GetContextMenuId(Point mousePosition)
      {
        Point p = PointToClient(MousePosition);
        TabStripPage page = PointToPage(p);

        if (page == null)
          return null;

        return "TabActions";
      }

      /// <summary>
      /// With no pointer position available, this overload always reports the tab menu and an empty
      /// position.
      /// </summary>
      public string GetContextMenuId(out Point menuPosition)
      {
        menuPosition = Point.Empty;
        return "TabActions";
      }

      #endregion
    }

    #endregion

    #region Implementation of IToolWindowContentWithTabs

    public IList<IToolWindowTabContent> Tabs
    {
      get { return myTabs; }
    }

    public IToolWindowTabContent SelectedTab
    {
      // The active page is mapped back to its content, and null means the strip has no active
      // page.
      get
      {
        TabStripPage page = TabControl.ActivePage;
        if (page == null)
          return null;

        return myTabs.GetContent(page);
      }
      set
      {
        // Setting null clears the strip's active page; otherwise the tab's own page is made
        // active.
        TabStripPage page = value == null ? null : myTabs.GetPage(value);
        TabControl.ActivePage = page;
      }
    }

    private readonly TabContentCollection myTabs;

    #endregion

    #region Implementation of IToolWindowContentHolder

    /// <summary>
    /// The tab must belong to this container. The container's frame is shown through its holder
    /// before the tab is selected.
    /// </summary>
    public void ShowContent(IToolWindowContent content)
    {
      Util.Logger.Assert(content is IToolWindowTabContent && Tabs.Contains((IToolWindowTabContent) content));

      Holder.ShowContent(this);
      SelectedTab = (IToolWindowTabContent) content;
    }

    public bool CloseContent(IToolWindowContent content)
    {
      Util.Logger.Assert(content is IToolWindowTabContent && Tabs.Contains((IToolWindowTabContent) content));

      // Closing through the page lets the Closing veto and the OnPageClosed cleanup run, just as
      // for a user close.
      TabStripPage page = myTabs.GetPage((IToolWindowTabContent) content);
      page.Close();
      return true;
    }

    /// <summary>
    /// Activates the frame, selects the tab, then focuses the tab's control, so focus ends up
    /// inside the newly active page.
    /// </summary>
    public void ActivateContent(IToolWindowContent content)
    {
      Holder.ActivateContent(this);
      SelectedTab = (IToolWindowTabContent) content;
      ControlUtil.FocusControl(content.Control, true);
    }

    #endregion
  }

  /// <summary>
  /// Hosts one content in a pad control; subclasses supply show, hide, activate and close. This
  /// class wires the content's control, text and visibility, and it raises Activated when focus
  /// enters the pad.
  /// </summary>
  public abstract class ToolWindowFrame : IToolWindowFrame, IToolWindowContentHolder, IDisposable, IFocusListener
  {
    private readonly ToolWindowDescriptor myDescriptor;

    public ToolWindowFrame(ToolWindowDescriptor descriptor)
    {
      myDescriptor = descriptor;
      myPadControl = new UserControl();

      PadControl.VisibleChanged += OnPadVisisbleChanged;
      // The focus listener stays registered for the frame's lifetime and is removed in Dispose.
      FocusManager.Instance.AddListener(OnFocusChanged);
    }

    #region Implementation of IToolWindowFrame

    private IToolWindowContent myContent;

    public virtual IToolWindowContent Content
    {
      get { return myContent; }
      // Assigning the same content does nothing. Otherwise the old content is detached, which
      // clears its holder, handlers and pad controls, before the new one is attached.
      set
      {
        if (myContent == value)
          return;

        DetachContent();
        myContent = value;
        AttachContent();
      }
    }

    public ToolWindowDescriptor Descriptor
    {
      get { return myDescriptor; }
    }

    public abstract void Show();
    public abstract void Hide();
    public abstract void Activate();
    public abstract void Close();

    public abstract bool Closed { get; }

    #endregion

    #region Content wrapping

    protected virtual void DetachContent()
    {
      if (myContent == null)
        return;
      myContent.Holder = null;
      myContent.ControlChanged -= OnContentControlChanged;
      myContent.TextChanged -= OnContentTextChanged;
      myPadControl.Controls.Clear();
    }

    protected virtual void AttachContent()
    {
      if (myContent == null)
        return;
      myContent.Holder = this;
      myContent.ControlChanged += OnContentControlChanged;
      myContent.TextChanged += OnContentTextChanged;

      // After subscribing, the handlers are run once directly so the pad gets the control and the
      // content learns the pad's current visibility before ContentChanged is raised.
      OnContentControlChanged(myContent, EventArgs.Empty);
      OnContentTextChanged(myContent, EventArgs.Empty);
      OnPadVisisbleChanged(PadControl, EventArgs.Empty);

      RaiseContentChanged();
    }

    private void OnPadVisisbleChanged(object sender, EventArgs e)
    {
      if (Content == null)
        return;
      Content.OnVisibleChanged(PadControl.Visible);
    }

    private UserControl myPadControl;

    public UserControl PadControl
    {
      get { return myPadControl; }
    }

    protected virtual void OnContentTextChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Clears the pad, then docks the current content's control to fill it; with no control, the
    /// pad stays empty.
    /// </summary>
    protected virtual void OnContentControlChanged(object sender, EventArgs e)
    {
      PadControl.Controls.Clear();
      if (Control != null)
      {
        Control.Dock = DockStyle.Fill;
        PadControl.Controls.Add(Control);
      }
    }

    protected Control Control
    {
      get { return Content == null ? null : Content.Control; }
    }

    protected string Text
    {
      get { return Content == null ? string.Empty : Content.Text; }
    }

    public event EventHandler ContentChanged;

    protected void RaiseContentChanged()
    {
      if (ContentChanged != null)
        ContentChanged(this, EventArgs.Empty);
    }

    #endregion

    #region Activation

    public virtual event EventHandler Activated;

    protected void RaiseActivated()
    {
      if (Activated != null)
        Activated(this, EventArgs.Empty);
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Unregisters from focus first, then detaches the content so it drops this frame as holder,
    /// then disposes the pad.
    /// </summary>
    public virtual void Dispose()
    {
      FocusManager.Instance.RemoveListener(OnFocusChanged);
      DetachContent();
      PadControl.Dispose();
    }

    #endregion

    #region Implementation of IToolWindowContentHolder

    public void ShowContent(IToolWindowContent content)
    {
      Util.Logger.Assert(myContent == content);
      Show();
    }

    public bool CloseContent(IToolWindowContent content)
    {
      return false;
    }

    /// <summary>
    /// The content must be this frame's. Activation is left to the subclass, and focus then moves
    /// into the content's control.
    /// </summary>
    public void ActivateContent(IToolWindowContent content)
    {
      Util.Logger.Assert(myContent == content);

      Activate();
      ControlUtil.FocusControl(myContent.Control, true);
    }

    /// <summary>
    /// A focus change counts as activation when the newly focused window is the pad or lies inside
    /// it, such as a control on the active tab. Losing focus raises nothing.
    /// </summary>
    public void OnFocusChanged(IntPtr hWnd, bool HasFocus)
    {
      // handle focus update by myself because active tab can have focus
      if (ControlUtil.IsParent(PadControl.Handle, hWnd))
      {
        if (HasFocus)
          RaiseActivated();
      }
    }

    #endregion
  }

  /// <summary>
  /// Tab content with a closeable flag fixed at construction. CanClose allows closing unless a
  /// subclass overrides it to veto, and OnClosed raises Closed once the collection sees the page
  /// close.
  /// </summary>
  public class ToolWindowTabContent : ToolWindowContent, IToolWindowTabContent
  {
    private readonly bool myCloseable;

    public ToolWindowTabContent(Control control, string text, bool closeable) : base(control, text)
    {
      myCloseable = closeable;
    }

    #region Implementation of IToolWindowTabContent

    public bool Closeable
    {
      get { return myCloseable; }
    }

    public virtual bool CanClose()
    {
      return true;
    }

    public virtual void OnClosed()
    {
      if (Closed != null)
        Closed(this, EventArgs.Empty);
    }

    public event EventHandler Closed;

    #endregion
  }
}
