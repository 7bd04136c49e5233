/*
 * TabControlX wraps the WinForms TabControl and keeps its own list of ITabPage objects, with a
 * parallel list of TabCaptionX overlay controls that stay index-aligned with the base TabPages.
 * Each caption is a child window that is natively re-parented onto the tab control's handle. It is
 * positioned over the owner-drawn tab header, and the header's width comes from text sized to the
 * caption's desired width. Selecting a page raises SelectedPageChanging, syncs the base
 * SelectedIndex, then raises SelectedPageChanged. Captions listen to SelectedPageChanging to
 * recompute their size, and the control listens to each caption's DesiredSizeChanged to resize
 * that tab. The native up-down scroller is subclassed so scrolling or moving it re-runs
 * UpdateTabs, which clips captions to the area left of the scroller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface ITabPage
  {
    bool CanClose { get; }
    ITabCaption TabCaption { get; }
    Control TabContent { get; }
  }

  public delegate void SelectedPageChangingHandler(ITabControl tabControl, ITabPage oldPage, ITabPage newPage);
  public delegate void TabPageClosedHandler(ITabControl tabControl, ITabPage tabPage);
  public delegate bool TabPageClosingHandler(ITabControl tabControl, ITabPage tabPage);

  public interface ITabControl
  {
    int PageCount { get; }
    ITabPage[] Pages { get; }
    ITabPage SelectedPage { get; set; }

    int AddPage(ITabPage tabPage);
    int InsertPage(int pos, ITabPage tabPage);
    void RemovePage(int pos);
    void RemovePage(ITabPage tabPage);
    void RemoveAllPages();

    event SelectedPageChangingHandler SelectedPageChanging;    
    event EventHandler SelectedPageChanged;
    event TabPageClosingHandler TabPageClosing;
    event TabPageClosedHandler TabPageClosed;
  }

  public class TabControlX : TabControl, ITabControl
  {
    /// <summary>
    /// WM_HSCROLL is checked in WndProc, and WM_WINDOWPOSCHANGED in the subclassed scroller
    /// procedure.
    /// </summary>
    private const int WM_HSCROLL = 0x0114;
    private const int WM_WINDOWPOSCHANGED = 0x0047;
    /// <summary>
    /// Index passed to SetWindowLong to replace the scroller's window procedure.
    /// </summary>
    private const int GWL_WNDPROC = -4;
    /// <summary>
    /// Child control id used with GetDlgItem to find the up-down scroller inside the tab control.
    /// </summary>
    private const int SCROLLER_CONTROL_ID = 1;

    private SelectedPageChangingHandler mySelectedPageChanging;
    /// <summary>
    /// While true, UpdateTabs and UpdateTabSize return at once, so structural edits don't lay out
    /// half-updated lists.
    /// </summary>
    protected bool myUpdateSuspended = false;
    /// <summary>
    /// Index i in myPages, myCaptions and the base TabPages always refers to the same page; every
    /// insert and remove edits all three together.
    /// </summary>
    protected ArrayList myPages = new ArrayList();
    protected ArrayList myCaptions = new ArrayList();
    /// <summary>
    /// Makes OnSelectedIndexChanged select null while RemoveAllPages is clearing, instead of
    /// looking up pages that are about to go.
    /// </summary>
    protected bool myIsRemovingAllPages = false;
    protected ITabPage mySelectedPage = null;
    private EventHandler mySelectedPageChanged = null;
    /// <summary>
    /// Kept as a list rather than a multicast delegate so each handler's bool result can be checked
    /// in ClosePage.
    /// </summary>
    private ArrayList myClosingHandlers = new ArrayList();
    private TabPageClosedHandler myTabPageClosed = null;
    /// <summary>
    /// Cached once found. The delegate is held in a field so it stays reachable while native code
    /// calls it, and the previous procedure is kept for chaining.
    /// </summary>
    protected IntPtr myScrollerHandle = IntPtr.Zero;
    protected Win32Declarations.WndProcCallBack myScrollerWndProc = null;
    protected IntPtr myPrevScrollerWndProc = IntPtr.Zero;


    public TabControlX()
    {
      // Change default
      Alignment = TabAlignment.Bottom;
      // Owner drawing makes OnDrawItem run for each tab, which is where captions get placed.
      DrawMode = TabDrawMode.OwnerDrawFixed;
      SizeMode = TabSizeMode.Normal;
      
    }
    
    /// <summary>
    /// Hides the base property, so setting Alignment through a TabControl reference skips this
    /// re-parenting.
    /// </summary>
    public new TabAlignment Alignment
    {
      get { return base.Alignment; }
      set 
      { 
        if (base.Alignment == value) 
          return;

        // Changing the base alignment can recreate the native tab window, so each caption is
        // parented again to the current Handle before the tabs are repositioned.
        base.Alignment = value;
        
        for (int i=0; i<TabCount; i++)
        {
          TabCaptionX tabCaption = GetTabCaption(i);
          // Here we change parent for TabCaptionX
          Win32Declarations.SetParent(tabCaption.Handle, Handle);
        }

        UpdateTabs();
      }
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      base.OnDrawItem (e);
      
      if (e.Index >= 0 && e.Index < PageCount)
      {
        // The tab's bounds are clipped to the left of the scroller, and the caption then takes the
        // tab's draw state.
        Rectangle rect = GetVisibleRect(new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height));
        TabCaptionX tabCaption = GetTabCaption(e.Index);
        if (tabCaption != null)
          tabCaption.Update(rect, e.State);
      }
    }


    #region ITabControl Members

    public int PageCount
    {
      get { return myPages.Count; }
    }

    public ITabPage[] Pages
    {
      get
      {
        // Returns a new array, so changing it does not add or remove pages.
        return (ITabPage[]) myPages.ToArray(typeof (ITabPage));
      }
    }

    public ITabPage SelectedPage
    {
      get
      {
        return mySelectedPage;
      }
      set
      {
        
        // Focus is read before switching, because the switch can move focus away from the old
        // content.
        bool focused = ContainsFocus;

        if (mySelectedPage != value)
        {
          // Raised while mySelectedPage still holds the old page; each caption uses it to
          // recompute its size for the new selection.
          if (mySelectedPageChanging != null)
            mySelectedPageChanging(this, mySelectedPage, value);

          mySelectedPage = value;
          
          // Sync value in ITabControl with value in base TabControl
          SelectedIndex = myPages.IndexOf(mySelectedPage);
          
          // Restore focus
          if (focused && mySelectedPage != null && !mySelectedPage.TabContent.ContainsFocus)
           ControlUtil.FocusChildControl(mySelectedPage.TabContent, false);
          
          if (mySelectedPageChanged != null)
            mySelectedPageChanged(this, EventArgs.Empty);
        } 
        else if (focused && mySelectedPage != null && !mySelectedPage.TabContent.ContainsFocus)
          ControlUtil.FocusChildControl(mySelectedPage.TabContent, false);
      }
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged (e);

      // Maps a user-driven index change to the page; index -1 gives null through GetPage.
      SelectedPage = myIsRemovingAllPages ? null : GetPage(SelectedIndex);
    }

    public ITabPage GetPage(int i)
    {
      // Out-of-range indexes, including -1, give null rather than throwing.
      if (i < 0 || i >= myPages.Count)
        return null;  
      
      return (ITabPage) myPages[i];
    }

    public int GetPageIndex(ITabPage tabPage)
    {
      return myPages.IndexOf(tabPage);
    }

    public int AddPage(ITabPage tabPage)
    {
      return InsertPage(myPages.Count, tabPage);
    }

    /// <summary>
    /// pos must lie in 0..PageCount; a larger value makes the list insert throw. For example,
    /// AddPage on an empty control inserts at 0, finds no saved selection and selects GetPage(0),
    /// the new page.
    /// </summary>
    public int InsertPage(int pos, ITabPage tabPage)
    {
      // save SelectedPage. SelectedPage will be reset automatically after inserting new tab
      ITabPage savedSelectedPage = SelectedPage;

      myUpdateSuspended = true;
      SuspendLayout();

      // The caption constructor also subscribes to SelectedPageChanging and re-parents itself onto
      // this control.
      TabCaptionX tabCaption = new TabCaptionX(this, tabPage);
      tabCaption.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);

      TabPageX tabPageToAdd = new TabPageX(tabPage.TabContent);
      
      if (pos == myPages.Count)
      {
        // Insert in the end
        myPages.Add(tabPage);
        myCaptions.Add(tabCaption);
        TabPages.Add(tabPageToAdd);
      }
      else
      {
        // Insert in middle
        myPages.Insert(pos, tabPage);
        myCaptions.Insert(pos, tabCaption);
        // The base collection is copied, the new TabPageX is inserted at pos, then the collection
        // is cleared and refilled so the order matches myPages.
        ArrayList al = new ArrayList(TabPages);
        al.Insert(pos, tabPageToAdd);
        TabPages.Clear();
        TabPages.AddRange((TabPage[]) al.ToArray(typeof (TabPage)));
      }

      ResumeLayout();

      SelectedPage = (savedSelectedPage == null) ? GetPage(0) : savedSelectedPage;

      // Suspension must end before UpdateTabSize, which otherwise returns without sizing the new
      // tab.
      myUpdateSuspended = false;
      UpdateTabSize(pos, tabCaption.DesiredSize.Width);

      return pos;
    }

    public void RemovePage(int pos)
    {
      RemovePage(GetPage(pos));
    }
    
    public void RemovePage(ITabPage tabPage)
    {
      // A null or unknown page gives -1, and nothing is removed.
      int pos = GetPageIndex(tabPage);
      if (pos < 0 || pos >= PageCount)
        return;

      myUpdateSuspended = true;
      SuspendLayout();

      // The caption, base tab page and page are removed at the same pos so the three lists stay
      // aligned.
      TabCaptionX captionToRemove = GetTabCaption(pos);
      captionToRemove.Hide();
      myCaptions.RemoveAt(pos);

      TabPages.Remove(TabPages[pos]);

      myPages.RemoveAt(pos);

      // A fresh delegate still unsubscribes, because delegate equality compares target and method.
      captionToRemove.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
      captionToRemove.Dispose();

      ResumeLayout();

      myUpdateSuspended = false;

      // TabPageClosed is raised after the lists are updated, then the selection is re-read from
      // the base SelectedIndex, which the base control has already adjusted.
      if (myTabPageClosed != null)
        myTabPageClosed(this, tabPage);

      SelectedPage = GetPage(SelectedIndex);
    }

    /// <summary>
    /// Bypasses the TabPageClosing handlers; every page is removed and TabPageClosed is raised for
    /// each one in order.
    /// </summary>
    public void RemoveAllPages()
    {
      SuspendLayout();
      // If clearing TabPages changes the base selection, this flag makes the re-entrant selection
      // become null.
      myIsRemovingAllPages = true;

      myUpdateSuspended = true;

      TabPages.Clear();
      for (int i=0; i<myPages.Count; i++)
      {
        TabCaptionX captionToRemove = GetTabCaption(i);
        captionToRemove.Hide();

        captionToRemove.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
        captionToRemove.Dispose();

        // myPages is cleared only after the loop, so GetPage(i) still returns the page being
        // closed.
        if (myTabPageClosed != null)
          myTabPageClosed(this, GetPage(i));
      }
      myPages.Clear();
      myCaptions.Clear();

      myUpdateSuspended = false;
      myIsRemovingAllPages = false;

      ResumeLayout();
    }


    public event SelectedPageChangingHandler SelectedPageChanging
    {
      // Synchronized add/remove lock on the instance.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { mySelectedPageChanging += value; }
      
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { mySelectedPageChanging -= value; }
    }

    
    /// <summary>
    /// Called by a caption's close button. Handlers run in subscription order; the first one
    /// returning false stops the loop and the page stays. With no handlers, the page is removed.
    /// </summary>
    internal void ClosePage(ITabPage tabPage)
    {
      // we must ensure that page can be closed
      foreach (TabPageClosingHandler tabPageClosingHandler in myClosingHandlers)
      {
        if (!tabPageClosingHandler(this, tabPage))
          return;  // We can't close this tab
      }
      
      RemovePage(tabPage);
    }
    
    public event EventHandler SelectedPageChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { mySelectedPageChanged += value; }
      
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { mySelectedPageChanged -= value; }
    }

    public event TabPageClosingHandler TabPageClosing
    {
      add
      {
        // The same delegate is stored only once, so a duplicate subscription does not run the
        // check twice.
        if (!myClosingHandlers.Contains(value))
          myClosingHandlers.Add(value); 
      }
      remove { myClosingHandlers.Remove(value); }
    }
    
    public event TabPageClosedHandler TabPageClosed
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myTabPageClosed += value; }
      
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myTabPageClosed -= value; }
    }

    #endregion
   

    /// <summary>
    /// If the tab overlaps the scroller, its width is cut to end at the scroller's left edge. For
    /// example, a tab at X 100 with width 80 and a scroller at left 150 gives width 50. A hidden
    /// scroller yields an empty intersection, and the rectangle is returned unchanged.
    /// </summary>
    public Rectangle GetVisibleRect(Rectangle tabRectangle)
    {
      Rectangle tabVisibleRect = tabRectangle;

      Rectangle scrollerRect = ScrollerRectangle;

      // Intersect tabRect with scrollerRect 
      scrollerRect.Intersect(tabVisibleRect);
     
      if (!scrollerRect.IsEmpty)
        tabVisibleRect.Width = Math.Min(tabVisibleRect.Right, scrollerRect.Left) - tabVisibleRect.Left;

      return tabVisibleRect; 
    } 
 
    /// <summary>
    /// The page must be in the control, since its index is passed to GetTabRect. Clipping works as
    /// in GetVisibleRect.
    /// </summary>
    public Rectangle GetVisibleTabRect(ITabPage page)
    {
      int pageIndex = GetPageIndex(page); 
      Rectangle tabRectangle = GetTabRect(pageIndex);      

      Rectangle scrollerRect = ScrollerRectangle;

      // Intersect tabRect with scrollerRect 
      scrollerRect.Intersect(tabRectangle);      
      
      if (!scrollerRect.IsEmpty)
        tabRectangle.Width = Math.Min(tabRectangle.Right, scrollerRect.Left) - tabRectangle.Left;

      // Change selected tab height
      if (page == SelectedPage)
      {
        // The selected tab's rectangle moves 2 px toward the page area: up for bottom tabs, down
        // for top tabs.
        int movement = Alignment == TabAlignment.Bottom ? -2 : 2;
        tabRectangle.Y += movement;
      }

      return tabRectangle;
    }

    /// <summary>
    /// Returns null out of range, as GetPage does.
    /// </summary>
    protected TabCaptionX GetTabCaption(int i)
    {
      if (i < 0 || i >= myCaptions.Count) 
        return null;

      return (TabCaptionX) myCaptions[i];    
    }

    /// <summary>
    /// Repositions every caption from its clipped tab rectangle and selection state. Called after
    /// scrolling, alignment changes and scroller moves, and skipped while updates are suspended.
    /// </summary>
    public void UpdateTabs()
    {
      if (myUpdateSuspended)
        return;

      int count = myCaptions.Count;
      for (int i = 0; i<count; i++)
      {
        ITabPage tabPage = GetPage(i);
        Rectangle tabRect = GetVisibleTabRect(tabPage);
        
        GetTabCaption(i).Update(tabRect, (tabPage == SelectedPage) ? DrawItemState.Selected : DrawItemState.None);
      }
    }

    protected override void WndProc(ref Message m)
    {
      // The base handles the scroll first, so tab rectangles have already moved when captions are
      // realigned.
      base.WndProc (ref m);
      
      // WM_HSCROLL
      if (m.Msg == WM_HSCROLL)
        UpdateTabs();
    }

    /// <summary>
    /// Return Handle of Up-Down control
    /// </summary>
    protected IntPtr ScrollerHandle
    {
      // The scroller is looked up lazily. If it is not found, zero is returned and the lookup
      // repeats on the next call; once found, it is subclassed exactly once.
      get
      {
        if (myScrollerHandle != IntPtr.Zero)
          return myScrollerHandle;

        myScrollerHandle = Win32Declarations.GetDlgItem(Handle, SCROLLER_CONTROL_ID);
        if (myScrollerHandle != IntPtr.Zero)
        {
          myScrollerWndProc = new Win32Declarations.WndProcCallBack(ScrollerWndProc);
          myPrevScrollerWndProc = Win32Declarations.SetWindowLong(myScrollerHandle, 
            GWL_WNDPROC, myScrollerWndProc);
        }

        return myScrollerHandle;
      }
    }


    private IntPtr ScrollerWndProc(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam)
    {
      // Every message goes to the previous procedure first. After a move, resize or show
      // (WM_WINDOWPOSCHANGED), captions are re-clipped to the scroller's new position.
      IntPtr result = Win32Declarations.CallWindowProc(myPrevScrollerWndProc, myScrollerHandle, Msg, wParam, lParam);

      if (Msg == WM_WINDOWPOSCHANGED)
        UpdateTabs();

      return result;
    }


    /// <summary>
    /// Returns scroller control rectangle in MyTabControl client coordinates
    /// </summary>
    protected Rectangle ScrollerRectangle
    {
      // A hidden scroller, or no scroller at all, gives Rectangle.Empty, which leaves tab
      // rectangles unclipped.
      get
      {
        IntPtr pScroller = ScrollerHandle;
        
        if (!Win32Declarations.IsWindowVisible(pScroller))
          return Rectangle.Empty;

        // Retrieve size of scroller control
        RECT pRect = new RECT();
        // GetWindowRect gives screen coordinates, hence the conversion to client coordinates
        // below.
        Win32Declarations.GetWindowRect(pScroller, ref pRect);
        Rectangle rect = new Rectangle(pRect.left, pRect.top, pRect.right - pRect.left, pRect.bottom - pRect.top);

        // Convert to myTabControl coordinates
        return RectangleToClient(rect);
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged (e);
    }

    protected void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
    {
      // Captions already removed are not found, and their size changes are ignored.
      int i = myCaptions.IndexOf(iPreferredSize);
      if (i >= 0)
        UpdateTabSize(i, size.Width);
    }

    /// <summary>
    /// The header width is driven by its text: the tab's Text becomes what
    /// CaptionUtil.CalculateSpaces builds for width + 5 in this Font, so the base control's own
    /// sizing fits the caption overlay. Refresh then redraws, and OnDrawItem places the captions.
    /// </summary>
    protected void UpdateTabSize(int iPage, int width)
    {
      if (myUpdateSuspended)
        return;

      Logger.Assert(iPage >= 0 && iPage < PageCount);

      
      // Update width
      TabPage tabPage = TabPages[iPage];

      Graphics g = Graphics.FromHwnd(Handle);

      tabPage.Text = CaptionUtil.CalculateSpaces(width + 5, g, Font);
      Refresh();
    }

    protected override void OnGotFocus(EventArgs e)
    {
      // Focus is forwarded into the selected page's content; the base handler runs only when there
      // is no page or its content already has focus.
      if (SelectedPage != null && !SelectedPage.TabContent.ContainsFocus)
        ControlUtil.FocusChildControl(SelectedPage.TabContent, false);
      else 
        base.OnGotFocus (e);
    }
    
  }

  /// <summary>
  /// Tab page that hosts exactly one content control and keeps it filling the client area.
  /// </summary>
  public class TabPageX : TabPage
  {
    private Control myInnerControl = null;
    
    public TabPageX(Control innerControl)
    {
      myInnerControl = innerControl;
      Controls.Add(innerControl);

      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
    }

    /// <summary>
    /// Left empty so default layout does not move the inner control; OnSizeChanged alone sizes it.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
      
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // The inner control is stretched to the full client rectangle on every resize.
      if (myInnerControl != null)
        myInnerControl.SetBounds(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Height);
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose (disposing);
    }
  }

  
  /// <summary>
  /// For showing icon + text 
  /// </summary>
  public class TabCaptionWithImage : ControlWithDesiredSize, ITabCaption
  {
    protected ITabPage myTabPage = null;
    protected CaptionImage myImage = null;
    protected CaptionText myText = null;

    /// <summary>
    /// The image is drawn as a square whose side is the control height at the left, with the text
    /// after it; the desired size is computed straight away.
    /// </summary>
    public TabCaptionWithImage(ITabPage tabPage, Image image, string text, bool isHorizontal)
    {
      myTabPage = tabPage;

      myImage = new CaptionImage(image, this);
      myText = new CaptionText(text, this, isHorizontal);
      
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.Selectable, true);

      CalculateDesiredSize();
    }

    public virtual string Text
    {
      set
      {
        // Each change repaints and recomputes the desired size, so the owning caption can resize
        // its tab.
        myText.Text = value;
        Invalidate();
        CalculateDesiredSize();
      }
    }

    public virtual Image Image
    {
      set
      {
        myImage.Image = value;
        Invalidate();
        CalculateDesiredSize();
      }
    }

    public override Font Font
    {
      get { return base.Font; }
      set
      {
        base.Font = value;
        // Passed on to the text part, which measures and draws with it.
        myText.Font = value;
      }
    }

    #region ITabCaption Members

    public virtual Control Control
    {
      get
      {
        return this;
      }
    }

    public virtual Color TransparencyKey
    {
      get { return Color.Beige; }
    }

    #endregion

    /// <summary>
    /// Text size plus a square image as wide as the text is tall. For example, text 60x16 with an
    /// image gives 76x16. The result is also stored in DesiredSize.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      Size size = myText.CalculateDesiredSize();

      if (myImage.HasImage)
        size.Width += size.Height;
      
      return DesiredSize = size;      
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      
      int imageWidth = 0;
      if (myImage.HasImage)
      {
        // With Width 76 and Height 16, the image fills 0..16 and the text rectangle starts at x 16
        // with width 60.
        imageWidth = Height;  // width == Height
        myImage.Draw(g, new Rectangle(0, 0, imageWidth, imageWidth));
      }

      myText.Rectangle = new Rectangle(imageWidth, 0, Width - imageWidth, Height);
      myText.Draw(g);
    }
  }

  /// <summary>
  /// Overlay placed on one tab header that holds the page's caption control and, on the selected
  /// closable tab, a close button. It is re-parented at the native level into the tab control.
  /// </summary>
  public sealed class TabCaptionX : ControlWithDesiredSize
  {
    /// <summary>
    /// Control that resemble [close X] in Visual Studio JIT exceptions forms
    /// </summary>
    private class CloseTabButton : Panel, ITooltipProvider
    {
      /// <summary>
      /// Loaded once per type from embedded resources and shared by every close button.
      /// </summary>
      private static readonly Image IMG_NORMAL = LoadImage("Normal");
      private static readonly Image IMG_RAISED = LoadImage("Raised");
      private static readonly Image IMG_PUSHED = LoadImage("Pushed");

      private static Image LoadImage(string name)
      {
        // The named resource must be embedded in this assembly for the stream to exist.
        string resourceName = string.Format("JetBrains.MelbeTra.CommonControls.resources.icons.Close{0}.gif", name);

        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        Stream s = executingAssembly.GetManifestResourceStream(resourceName);
        return new Bitmap(s);
      }

      private Image myImage = IMG_NORMAL;
      private bool myMouseOver = false;
      private MouseButtons myMouseButton = MouseButtons.None;

      public CloseTabButton()
      {
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.UserMouse, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.DoubleBuffer, true);
        // StandardClick lets OnClick fire, and not being selectable keeps clicks from taking
        // focus.
        SetStyle(ControlStyles.StandardClick, true);
        SetStyle(ControlStyles.Selectable, false);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        // Centred and drawn unscaled; for example, Width 16 and image width 12 gives x = 2.
        int x = (Width - myImage.Width) / 2;
        int y = (Height - myImage.Height) / 2;
        e.Graphics.DrawImageUnscaled(myImage, x, y);
      }

      private void UpdateImage()
      {
        Image newImage;

        // Left held and pointer over gives the pushed look; pointer over otherwise gives raised;
        // every other state gives normal. A repaint happens only on change.
        if (myMouseButton == MouseButtons.Left)
          newImage = myMouseOver ? IMG_PUSHED : IMG_NORMAL;
        else
          newImage = myMouseOver ? IMG_RAISED : IMG_NORMAL;

        if (myImage != newImage)
        {
          myImage = newImage;
          Invalidate();
        }
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);

        // To prevent repeating MouseDown in the form of left-button-down right-button-down left-button-up right-button-up 
        if (myMouseButton == MouseButtons.None && e.Button == MouseButtons.Left)
        {
          myMouseOver = true;
          myMouseButton = e.Button;
          UpdateImage();
        }

        myMouseButton = e.Button;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp (e);

        // Releasing the tracked button resets the state; releasing any other button re-takes
        // capture so moves and the final release still arrive here.
        if (e.Button == myMouseButton)
        {
          myMouseOver = false;
          myMouseButton = MouseButtons.None;
          UpdateImage();
        }
        else
          Capture = true;
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove (e);

        // With capture, moves outside still arrive, so dragging off and back on toggles the pushed
        // look.
        bool over = ClientRectangle.Contains(new Point(e.X, e.Y));
        if (over != myMouseOver)
        {
          myMouseOver = over;
          UpdateImage();
        }
      }

      protected override void OnMouseEnter(EventArgs e)
      {
        base.OnMouseEnter (e);
        myMouseOver = true;
        UpdateImage();         
      }

      protected override void OnMouseLeave(EventArgs e)
      {
        myMouseOver = false;
        UpdateImage();
      }

      protected override void OnClick(EventArgs e)
      {
        // The click is passed on only when the left button is the one being tracked.
        if (myMouseButton == MouseButtons.Left)
          base.OnClick (e);
      }
      

      #region ITooltipProvider

      public ITooltipInfo GetTooltip(Point point)
      {
        // The same tooltip is returned for every point.
        return new ToolTipInfo("Close", this);
      }

      #endregion

    }    

    private TabControlX myTabControl;
    private ITabPage myTabPage;
    private CloseTabButton myCloseButton;
    
    private ITabCaption myCaptionControl;
    /// <summary>
    /// Mirrors whether this tab is selected; together with CanClose it decides whether the close
    /// button shows.
    /// </summary>
    private DrawItemState myState;

    public TabCaptionX(TabControlX tabControl, ITabPage tabPage)
    {
      // Initialization
      myTabControl = null;
      myTabPage = null;
      myCloseButton = null;
      myCaptionControl = null;
      myState = DrawItemState.None;

      // Setting up styles
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.Opaque, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.Opaque, true);


      TabStop = true;

      BackColor = SystemColors.Control;

      myTabPage = tabPage;
      myTabControl = tabControl;
      myCaptionControl = tabPage.TabCaption;

      myCaptionControl.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);
      myTabControl.SelectedPageChanging += new SelectedPageChangingHandler(OnSelectedPageChanging);

      // Setting up font to tabPage font
      Font = myTabControl.Font;

      myCloseButton = new CloseTabButton();
      myCloseButton.Click += new EventHandler(OnCloseClick);
      
      Controls.Add(myCloseButton);     
      
      Controls.Add(myCaptionControl.Control);
      myCaptionControl.Control.Click += new EventHandler(OnControlClick);
      
      // Zero size until the first Update positions the caption.
      SetBounds(0, 0, 0, 0);

      // Put this control in myTabControlX
      Win32Declarations.SetParent(Handle, tabControl.Handle);
      BringToFront();

      CalculateDesiredSize();
    }

    private void OnSelectedPageChanging(ITabControl tabControl, ITabPage oldPage, ITabPage newPage)
    {
      // Raised before the selection changes. The new page's caption becomes selected and the
      // others unselected, and each recomputes its size, since only a selected closable tab adds
      // close-button width.
      myState = (newPage == myTabPage) ? DrawItemState.Selected : DrawItemState.None;
      CalculateDesiredSize();
    }

    private void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
    {
      CalculateDesiredSize();
    }

    private void OnCloseClick(object sender, EventArgs e)
    {
      // Close tab
      Logger.LogMessage("On Tab close click ");
      // ClosePage consults the closing handlers and may dispose this caption through RemovePage.
      myTabControl.ClosePage(myTabPage);
    }

    protected override void OnClick(EventArgs e)
    {
      SelectPage();
    }

    private void OnControlClick(object sender, EventArgs e)
    {
      SelectPage();
    }

    /// <summary>
    /// Clicks on the caption or its content, and focus, all select this page and focus its content.
    /// </summary>
    private void SelectPage()
    {
      myTabControl.SelectedPage = myTabPage;
      ControlUtil.FocusControl(myTabPage.TabContent, true);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      SelectPage();
    }

    private bool ShowCloseButton
    {
      get
      {
        return myTabPage.CanClose && myState == DrawItemState.Selected;
      }
    }

   /// <summary>
   /// Left empty; Update does all layout explicitly.
   /// </summary>
   protected override void OnLayout(LayoutEventArgs levent)
   {
   }

    /// <summary>
    /// For example, a selected Top tab at (10,0,80,20) gets bounds (14,4,70,12), and unselected
    /// tabs are inset 2 px. With any other alignment, an error is logged and the bounds stay
    /// unchanged, but the interior is still laid out.
    /// </summary>
    public void Update(Rectangle rect, DrawItemState state)
    {
      myState = state;

      switch (myTabControl.Alignment)
      {
        case (TabAlignment.Top):
          if (myState == DrawItemState.Selected)
          {
            SetBounds(rect.Left + 4, rect.Top + 4, rect.Width - 10, rect.Height - 8);
            BringToFront();
          }
          else
          {
            SetBounds(rect.Left + 2, rect.Top + 2, rect.Width - 4, rect.Height);
          }
          break;
        case (TabAlignment.Bottom):
          if (myState == DrawItemState.Selected) {
            SetBounds(rect.Left + 6, rect.Top + 4, rect.Width - 10, rect.Height - 8);
            BringToFront();
          }
          else
          {
            SetBounds(rect.Left + 2, rect.Top - 2, rect.Width - 4, rect.Height - 2);
          }

          break;
        default:
          Logger.LogError("Unsuported alignment {0}", myTabControl.Alignment);
          break;
      }

      // Client 70x12 inset by 1 gives (1,1,68,10). The close button takes the square at x 58 of
      // size 10, and the caption gets (1,1,57,10).
      Rectangle cl = ClientRectangle;
      cl.Inflate(-1, -1);
      int controlWidth = cl.Width;

      if (ShowCloseButton)
      {
        controlWidth = cl.Width - cl.Height;
        myCloseButton.SetBounds(controlWidth, cl.Top, cl.Height, cl.Height);
      }
      else
        HideCloseButton();

      myCaptionControl.Control.SetBounds(cl.Left, cl.Top, controlWidth - cl.Left, cl.Height);
      
      myCaptionControl.Control.Refresh();
    }
    
    private void HideCloseButton()
    {
      // Hidden by moving it to zero size rather than by changing visibility.
      myCloseButton.SetBounds(-1, -1, 0, 0);
    }

    /// <summary>
    /// The caption's desired size plus a square close button as wide as the height, or plus 2 px
    /// without one. For example, 60x16 gives 76x16 when selected and closable, otherwise 62x16.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      Size size = myCaptionControl.DesiredSize;

      if (ShowCloseButton)
        size.Width += size.Height;
      else
      {
        HideCloseButton();
        size.Width += 2;
      }
      
      return DesiredSize = size;
    }

    protected override void Dispose(bool disposing)
    {
      // Removes the native parenting and every subscription the constructor added, so the tab
      // control and caption control keep no references to this control. The caption control is
      // taken out of Controls, so it is not disposed together with this control.
      if (disposing)
      {
        // !!!!!!!! This must be called. 
        Win32Declarations.SetParent(this.Handle, IntPtr.Zero);

        myCloseButton.Click -= new EventHandler(OnCloseClick);
        myCaptionControl.Control.Click -= new EventHandler(OnControlClick);
        myCaptionControl.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
        Controls.Remove(myCaptionControl.Control);

        myTabControl.SelectedPageChanging -= new SelectedPageChangingHandler(OnSelectedPageChanging);
      }
      base.Dispose (disposing);
    } 
  }
}
