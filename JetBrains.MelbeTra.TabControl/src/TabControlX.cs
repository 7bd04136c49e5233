/*
 * A Windows Forms tab control that draws its own tabs, using the XP visual style renderer when
 * themes are on, and hosts ITabPage contents wrapped in TabPageX pages. Pages are added, inserted
 * and removed through ITabPage calls, which raise add and remove events. A selection history holds
 * the previously selected page, so SelectedPageChanged fires only on a real change, and removing a
 * page reselects the last one chosen. Tabs are redrawn at once on a Graphics taken from the window
 * handle whenever the selection, the hovered tab (found through a mouse hook), the alignment or
 * the scroller window's position changes. Each draw hands the tab's visible caption area to the
 * page's caption object, and a timer polls the theme setting every 500 ms while DoThemeCheck stays
 * true.
 */
namespace JetBrains.MelbeTra.TabControl
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using JetBrains.MelbeTra.CommonControls;
    using JetBrains.MelbeTra.Util;
    using JetBrains.UI.Interop;
    using JetBrains.MelbeTra.UI.Hooks;
    using OPaC.uxTheme;
    using JetBrains.MelbeTra.Shell;
    using Action=JetBrains.MelbeTra.Shell.Action;

    public class TabControlX : System.Windows.Forms.TabControl, ITabControl
    {
        /// <summary>
        /// Message a window gets after its size, position or z-order changed; watched on the
        /// subclassed scroller window.
        /// </summary>
        const int WM_WINDOWPOSCHANGED = 0x0047;

        public event SelectedPageChangingHandler SelectedPageChanging;
        public event System.EventHandler SelectedPageChanged;

        public event TabPageEventHandler TabPageAdded;
        public event TabPageEventHandler TabPageRemoved;
        /// <summary>
        /// Handlers are kept in add order without duplicates; ClosePage calls them in that order
        /// and stops at the first that returns false.
        /// </summary>
        public event TabPageClosingHandler TabPageClosing
        {
            add {
                if (!myClosingHandlers.Contains(value))
                    myClosingHandlers.Add(value);
            }
            remove {
                myClosingHandlers.Remove(value);
            }
        }

        /// <summary>
        /// Mouse hook whose WM_MOUSEMOVE messages decide which tab is hot; Dispose releases it.
        /// </summary>
        JetBrains.UI.Interop.WindowsHook myMouseHook;

        /// <summary>
        /// Schedules the repeating CheckThemed poll.
        /// </summary>
        readonly Alarm myAlarm = new Alarm();

        /// <summary>
        /// Index of the tab under the mouse, or -1 when none; InvalidateItem reads it to pick the
        /// HotLight state.
        /// </summary>
        int myHotIndex = -1;

        bool myDoThemeCheck = true;

        public bool DoThemeCheck
        {
            get { return myDoThemeCheck; }
            // Clearing it cancels pending polls, and CheckWhetherThemed reschedules only while it
            // is true, so polling stops. Setting it back to true does not restart polling by
            // itself.
            set
            {
                myDoThemeCheck = value;
                if (!value)
                    myAlarm.CancelAllRequests();
            }
        }


        /// <summary>
        /// History of selected ITabPage objects; RecentItem serves as the previous selection for
        /// change checks and as the page to select after a removal.
        /// </summary>
        RecentItemsList mySelectedList = new RecentItemsList();

        /// <summary>
        /// A list rather than a multicast delegate, so ClosePage can stop at the first handler that
        /// vetoes.
        /// </summary>
        ArrayList myClosingHandlers = new ArrayList();

        /// <summary>
        /// Child window with dialog id 1 of the native tab control, looked up lazily by
        /// ScrollerHandle.
        /// </summary>
        protected IntPtr myScrollerHandle = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable while the scroller
        /// is subclassed.
        /// </summary>
        protected Win32Declarations.WndProcCallBack myScrollerWndProc = null;
        /// <summary>
        /// Window procedure that was in place before subclassing; ScrollerWndProc forwards every
        /// message to it.
        /// </summary>
        protected IntPtr myPrevScrollerWndProc = IntPtr.Zero;

        public TabControlX()
            : base()
        {
            Alignment = System.Windows.Forms.TabAlignment.Bottom;
            DrawMode = TabDrawMode.OwnerDrawFixed;
            SizeMode = TabSizeMode.Normal;
            Appearance = TabAppearance.Normal;

            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            myMouseHook = new JetBrains.UI.Interop.WindowsHook(HookType.WH_MOUSE, new JetBrains.UI.Interop.WindowsHook.HookEventHandler(OnMouseEvent));

            // The first check runs with zero delay; after that CheckThemed schedules itself.
            if (DoThemeCheck)
                myAlarm.AddRequest(new Action(CheckThemed), 0);
        }

        /// <summary>
        /// The UserPaint style records whether themed drawing is on. It is switched to match
        /// Wrapper.UseXPTheme, and the control repaints only when the two differ. The check repeats
        /// every 500 ms while DoThemeCheck is true.
        /// </summary>
        void CheckThemed()
        {
            bool oldXPTheme = GetStyle(ControlStyles.UserPaint);
            bool newXPTheme = Wrapper.UseXPTheme;

            if (oldXPTheme != newXPTheme)
            {
                SetStyle(ControlStyles.UserPaint, newXPTheme);
                Refresh();
            }

            if (DoThemeCheck)
                myAlarm.AddRequest(new Action(CheckThemed), 500);
        }

        /// <summary>
        /// Reads the UserPaint style that CheckThemed last set.
        /// </summary>
        public bool UseXPTheme
        {
            get { return GetStyle(ControlStyles.UserPaint); }
        }

        /// <summary>
        /// A real change also moves each caption window under the current Handle and redraws the
        /// tabs. Changing Alignment makes Windows Forms recreate the native window, so captions
        /// parented to the old handle would be lost. Setting the same value does nothing.
        /// </summary>
        public new System.Windows.Forms.TabAlignment Alignment
        {
            get { return base.Alignment; }
            set {
                if (base.Alignment == value) return;
                base.Alignment = value; 

                // reassign captions
                for (int i=0; i < TabCount; i++)
                    GetPage(i).ReassignCaptionHandle(Handle);

                InvalidateTabs();
            }
        }

        /// <summary>
        /// On WM_MOUSEMOVE, when the window under the mouse is this control or lies inside it, the
        /// screen point is turned into client coordinates. The first tab whose rectangle holds that
        /// point becomes hot; otherwise the hot index is -1. The tabs are redrawn only when the hot
        /// index changes, and the hook always returns true.
        /// </summary>
        unsafe bool OnMouseEvent(object sender, JetBrains.UI.Interop.HookEventArgs e)
        {
            if ((Int32)e.wParam == (int)Win32Declarations.WM_MOUSEMOVE)
            {
                var mouseHook = (MOUSEHOOKSTRUCT*)e.lParam;
                POINTAPI pt = mouseHook->pt;
                IntPtr hwnd = mouseHook->hwnd;

                int newHotIdx = -1;
                if (ControlUtil.IsParent(Handle, hwnd))
                {
                    Point clientPt = PointToClient(new Point(pt.x, pt.y));
                    // i holds the page count and j walks the tabs.
                    for (int i = PageCount, j = 0; j < i; j++)
                    {
                        if (GetTabRect(j).Contains(clientPt))
                        {
                            newHotIdx = j;
                            break;
                        }
                    }
                }

                if (newHotIdx != myHotIndex) // hot item changed
                {
                    myHotIndex = newHotIdx;
                    // The Graphics is disposed even if drawing throws.
                    Graphics g = Graphics.FromHwnd(Handle);
                    try
                    {
                        InvalidateTabs(g);
                    }
                    finally
                    {
                        if (g != null)
                            g.Dispose();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stops pending theme polls and releases the mouse hook; the field is nulled so a second
        /// call skips the hook.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                myAlarm.CancelAllRequests();
                if (myMouseHook != null)
                {
                    myMouseHook.Dispose();
                    myMouseHook = null;
                }
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Fills the client area with the Control color and, with themes on, draws the tab pane;
        /// the tabs are then drawn on top. Any exception is logged instead of leaving the paint
        /// handler.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            
            try {
                using (SolidBrush brush = new SolidBrush(SystemColors.Control)) {
                    pevent.Graphics.FillRectangle(brush, ClientRectangle);
                }
                
                if (UseXPTheme) {
                    // by default, the theme should draw the background, even for areas
                    // where there's no tab. However, if we don't notify the theme
                    // that we have no tabs, it will happily continue to draw the tab,
                    // even if this is NOT the tab page that's shown. This lead to
                    // problems with planned tabs when no planned page was shown,
                    // as the pane got drawn, but not the pages. Also, if there's only
                    // a single page, that one is drawn double.
                    using (HdcCookie hdc = new HdcCookie(pevent.Graphics)) {
                        // The pane starts 2 px left of the first tab and at its bottom edge, and
                        // the width Width - 2 * nXStart leaves the same margin on the right.
                        // Example: a first tab at left 5 gives nXStart 3 and width Width - 6. The
                        // selected page is then refreshed so it is drawn over the pane.
                        if (PageCount > 0) {
                            Rectangle tabRect = GetTabRect (0);
                            int nXStart = tabRect.Left - 2;
                            int nYStart = tabRect.Bottom;
                            Wrapper.DrawBackground("TAB", "PANE", null, hdc.Hdc,
                                nXStart, nYStart, Width - 2 * nXStart, Height - nYStart,
                                0, 0, Width, Height);

                            TabPageX curTab = GetPage(SelectedIndex);
                            if (curTab != null)
                                curTab.Refresh();
                        }
                        else {
                            // With no pages the pane fills the whole control.
                            Wrapper.DrawBackground("TAB", "PANE", null, hdc.Hdc,
                                0, 0, Width, Height,
                                0, 0, Width, Height);
                        }
                    }
                }

                // Tabs are drawn after the background in both the themed and the plain case.
                InvalidateTabs(pevent.Graphics);
            }
            catch (Exception ex) {
                Logger.LogException("Exception in paint", ex);
            }
        }

        /// <summary>
        /// Widens the selected tab by 2 px on each side, moves its top up 1 px and its bottom down
        /// 3 px. Example: (10,20,50,18) becomes (8,19,54,22).
        /// </summary>
        protected Rectangle GetSelectedTabRectange(int index)
        {
            Rectangle retVal = GetTabRect(index);
            retVal.X -= 2;
            retVal.Width += 4;
            retVal.Y -= 1;
            retVal.Height += 4;
            return retVal;
        }

        /// <summary>
        /// Moves a normal tab's top down 1 px and keeps its bottom edge: (10,20,50,18) becomes
        /// (10,21,50,17).
        /// </summary>
        protected Rectangle GetNormalTabRectange(int index)
        {
            Rectangle retVal = GetTabRect(index);
            retVal.Y += 1;
            retVal.Height -= 1;
            return retVal;
        }

        /// <summary>
        /// Draws one tab. The theme part comes from its position (first, last or middle) and the
        /// item state from e.State. Then the rectangle is inset to the caption area, clipped
        /// against the scroller and passed to the page's caption. Tabs whose visible rectangle is
        /// empty are skipped.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e) {
            if ((e.Index < 0) || (e.Index >= PageCount))
                return;

            Rectangle tabStripRectangle = GetVisibleTabRect(e.Index);

            if (tabStripRectangle.IsEmpty)
                // invisible
                return;

            // With a single tab, index 0 takes the left-edge part.
            string stripState = "TOPTABITEM";
            if (e.Index == 0)
                stripState = "TOPTABITEMLEFTEDGE";
            else if (e.Index == TabPages.Count-1)
                stripState = "TOPTABITEMRIGHTEDGE";

            string itemState;
            Rectangle mainTabRectangle;
            bool isActiveTab = false;

            // e.State is matched as a whole value; InvalidateItem passes only Selected, HotLight
            // or None.
            switch (e.State) {
                case DrawItemState.Focus:
                    itemState = "FOCUSED";
                    mainTabRectangle = GetSelectedTabRectange(e.Index);
                    isActiveTab = true;
                    break;
                case DrawItemState.Selected:
                    itemState = "SELECTED";
                    mainTabRectangle = GetSelectedTabRectange(e.Index);
                    isActiveTab = true;
                    break;
                case DrawItemState.HotLight:
                    itemState = "HOT";
                    mainTabRectangle = GetNormalTabRectange(e.Index);
                    break;
                case DrawItemState.Disabled:
                    itemState = "DISABLED";
                    mainTabRectangle = GetNormalTabRectange(e.Index);
                    break;
                default:
                    itemState = "NORMAL";
                    mainTabRectangle = GetNormalTabRectange(e.Index);
                    break;
            }

            Graphics g = e.Graphics;
            if (UseXPTheme) {
                using (HdcCookie hdc = new HdcCookie(g)) {
                    Wrapper.DrawBackground("TAB", stripState, itemState, hdc.Hdc,
                        mainTabRectangle.X, mainTabRectangle.Y,
                        mainTabRectangle.Width, mainTabRectangle.Height,
                        0, 0, Width, Height);
                }
            }
            else {
                // Without themes the standard tab rectangle replaces the adjusted one before the
                // caption inset is applied.
                mainTabRectangle = GetTabRect(e.Index);
                base.OnDrawItem(e);
            }

            TabPageX page = GetPage(e.Index);
            if (page != null) {
                // Active tabs are inset 3 px left and right and 2 px top and bottom, so a 54x22
                // rectangle becomes 48x18. Other tabs are inset 4 px left and right, so 50x17
                // becomes 42x13.
                if (isActiveTab) {
                    mainTabRectangle.Y += 2;
                    mainTabRectangle.Height -= 4;
                    mainTabRectangle.X += 3;
                    mainTabRectangle.Width -= 6;
                }
                else {
                    mainTabRectangle.X += 4;
                    mainTabRectangle.Y += 2;
                    mainTabRectangle.Width -= 8;
                    mainTabRectangle.Height -= 4;
                }

                // Clipping keeps the caption from overlapping the scroller.
                page.SetCaptionBounds(GetVisibleRect(mainTabRectangle), isActiveTab);
            }
        }

        /// <summary>
        /// Draws a tab at once by calling OnDrawItem with a built DrawItemEventArgs instead of
        /// invalidating and waiting for WM_PAINT. The state is Selected for the selected tab,
        /// HotLight for the hovered one and None otherwise. An index out of range, including -1, is
        /// ignored.
        /// </summary>
        private void InvalidateItem(Graphics g, int index)
        {
            if ((index < 0) || (index >= TabPages.Count))
                return;

            DrawItemState state = (index == SelectedIndex ? DrawItemState.Selected : (index == myHotIndex ? DrawItemState.HotLight : DrawItemState.None));
            DrawItemEventArgs e = new DrawItemEventArgs(g, Font, GetTabRect(index), index, state, Color.Wheat, Color.Beige);
            OnDrawItem(e);
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            InvalidateTabs();
            CheckWhetherSelectedPageChanged();
        }

        protected void InvalidateTabs()
        {
            using (Graphics g = Graphics.FromHwnd(Handle))
                InvalidateTabs(g);
        }

        /// <summary>
        /// Draws every unselected tab first and the selected tab last, so its enlarged rectangle
        /// overlaps its neighbours. With SelectedIndex -1 the first loop is empty, the second
        /// covers all tabs and the last call is ignored.
        /// </summary>
        protected void InvalidateTabs(Graphics g)
        {
            int pageCount = PageCount;
            for (int page = 0; page < SelectedIndex; page++)
                InvalidateItem(g, page); // this will draw the tab page

            for (int page = SelectedIndex+1; page < pageCount; page++)
                InvalidateItem(g, page); // this will draw the tab page


            // draw active page in last step,
            // as caption part of the tab is overlap
            InvalidateItem(g, SelectedIndex);                    
        }

        /// <summary>
        /// Returns null out of range; the SelectedPage getter relies on this when SelectedIndex is
        /// -1.
        /// </summary>
        protected TabPageX GetPage(int i)
        {
            if (i < 0 || i >= PageCount)
                return null;

            return (TabPageX)TabPages[i];
        }

        /// <summary>
        /// Matches the wrapped page by reference and returns null when no wrapper holds it.
        /// </summary>
        protected TabPageX GetPage(ITabPage page)
        {
            for (int i=0; i < PageCount; i++)
            {
                TabPageX curPage = GetPage(i);
                if (curPage.Page == page)
                    return curPage;
            }

            return null;
        }

        /// <summary>
        /// Returns -1 when no tab wraps the page.
        /// </summary>
        public int GetPageIndex(ITabPage page)
        {
            for (int i = 0; i < PageCount; i++)
            {
                TabPageX curPage = GetPage(i);
                if (curPage.Page == page)
                    return i;
            }

            return -1;
        }

        public int PageCount 
        {
            get { return TabCount; }
        }

        /// <summary>
        /// Builds a new array in tab order on each read.
        /// </summary>
        public ITabPage[] Pages 
        {
            get {
                int n = PageCount;
                ITabPage[] pages = new ITabPage[n];
                for (int i=0; i < n; i++)
                    pages[i] = GetPage(i).Page;

                return pages;
            }
        }

        /// <summary>
        /// Compares the current page with the newest history entry. On a difference it records the
        /// new page, if not null, and raises SelectedPageChanged.
        /// </summary>
        void CheckWhetherSelectedPageChanged()
        {
            ITabPage oldSelectedPage = mySelectedList.RecentItem as ITabPage;
            ITabPage newSelectedPage = SelectedPage;
            if (oldSelectedPage != newSelectedPage)
            {
                if (newSelectedPage != null)
                    mySelectedList.Add(newSelectedPage);

                if (SelectedPageChanged != null)
                    SelectedPageChanged(this, EventArgs.Empty);
            }
        }

        public ITabPage SelectedPage {
            get  {
                TabPageX page = GetPage(SelectedIndex);
                return page == null ? null : page.Page;
            }
            // Focus state is read before switching. If focus was inside the old tab, a child of
            // the new content is focused; if the control itself had focus, or that attempt failed,
            // focus goes to the control's window. The tabs are then redrawn and the selection
            // change is checked.
            set {
                Control selectedTab = SelectedTab;
                bool containsFocus = selectedTab != null ? selectedTab.ContainsFocus : false;
                bool hasFocus = Focused;
                if (SelectedPage != value)
                    SelectedTab = GetPage(value);
                
                bool focusedNewControl = false;
                if (containsFocus && value != null)
                    focusedNewControl = ControlUtil.FocusChildControl(value.TabContent, true);
                    
                if (hasFocus || (containsFocus && !focusedNewControl))
                    ControlUtil.SetFocus(Handle);

                InvalidateTabs();

                CheckWhetherSelectedPageChanged();
            }
        }

        public int AddPage(ITabPage tabPage)
        {
            return InsertPage(PageCount, tabPage);
        }

        /// <summary>
        /// Appending uses TabPages.Add. Any other position copies the pages, inserts into the copy,
        /// clears the collection and re-adds them all, so every page gets a new parent and a new
        /// caption. pos must lie within 0..PageCount, or ArrayList.Insert throws. The returned
        /// index is pos itself.
        /// </summary>
        public int InsertPage(int pos, ITabPage tabPage)
        {
            TabPageX pageX = new TabPageX(tabPage);
            if (pos == PageCount) 
                TabPages.Add(pageX);
            else 
            {
                ArrayList tabPages = new ArrayList(TabPages);
                tabPages.Insert(pos, pageX);
                TabPages.Clear();
                TabPages.AddRange( (TabPage[]) tabPages.ToArray(typeof(TabPage))  );
            }
            RaisePageAdded(tabPage);

            CheckWhetherSelectedPageChanged();

            return pos;
        }

        void RaisePageAdded(ITabPage page)
        {
            if (TabPageAdded != null)
                TabPageAdded(this, page);
        }

        void RaisePageRemoved(ITabPage page)
        {
            if (TabPageRemoved != null)
                TabPageRemoved(this, page);
        }

        public void RemovePage(int pos) 
        {
            // The page is dropped from the history first, so the next selection is the most
            // recently chosen other page, or null. That page is selected before the removal.
            TabPageX removedPage = GetPage(pos);

            mySelectedList.Remove(removedPage.Page);
            // Read before the selection change moves focus elsewhere.
            bool hasFocus = removedPage.ContainsFocus;
            SelectedPage = mySelectedList.RecentItem as ITabPage;

            // A failed removal is logged, and the page is still disposed and reported as removed.
            try {
                TabPages.Remove(removedPage);
            }
            catch (Exception ex) {
                Logger.LogMessage("Error removing tab page {0}", removedPage.Name);
                Logger.LogExceptionSilently(ex);
            }
            removedPage.Dispose();

            RaisePageRemoved(removedPage.Page);

            // Focus moves to the new page's content only if the removed page held it.
            if (SelectedPage != null && hasFocus)
                ControlUtil.FocusControl(SelectedPage.TabContent, true);

            CheckWhetherSelectedPageChanged();
        }

        public void RemovePage(ITabPage tabPage)
        {
            TabPageX page = GetPage(tabPage);
            // The wrapper is found by its wrapped page, then removed by its index.
            RemovePage(TabPages.IndexOf(page));
        }

        public void RemoveAllPages()
        {
            // The collection is cleared first; each old page then leaves the history, is reported
            // removed and is disposed.
            ArrayList tabPages = new ArrayList(TabPages);
            TabPages.Clear();

            foreach (TabPageX page in tabPages)
            {
                mySelectedList.Remove(page.Page);
                RaisePageRemoved(page.Page);
                page.Dispose();
            }
        }

        /// <summary>
        /// The page closes only if every handler returns true; the first false cancels it.
        /// </summary>
        internal void ClosePage(ITabPage tabPage)
        {
            foreach (TabPageClosingHandler handler in myClosingHandlers)
            {
                if (!handler(this, tabPage))
                    return;
            }

            RemovePage(tabPage);
        }


        /// <summary>
        /// Finds the scroller child on first access and subclasses it through GWL_WNDPROC so its
        /// moves trigger a tab redraw. While no child is found, the lookup repeats on every access.
        /// </summary>
        protected IntPtr ScrollerHandle
        {
            get
            {
                if (myScrollerHandle != IntPtr.Zero)
                    return myScrollerHandle;

                myScrollerHandle = Win32Declarations.GetDlgItem(Handle, 1);

                if (myScrollerHandle != IntPtr.Zero)
                {
                    // subclass the scroller window to redraw the tabs when it moves
                    myScrollerWndProc = new Win32Declarations.WndProcCallBack(ScrollerWndProc);
                    myPrevScrollerWndProc = Win32Declarations.SetWindowLong(myScrollerHandle, (int)ControlUtil.WindowLong.GWL_WNDPROC, myScrollerWndProc);
                }

                return myScrollerHandle;
            }
        }

        IntPtr ScrollerWndProc(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            // The previous procedure handles each message first; after WM_WINDOWPOSCHANGED the
            // tabs are redrawn so their clipping follows the scroller.
            IntPtr retVal = Win32Declarations.CallWindowProc(myPrevScrollerWndProc, myScrollerHandle, Msg, wParam, lParam);
            if (Msg == WM_WINDOWPOSCHANGED)
            {
                InvalidateTabs();
            }

            return retVal;
        }

        public Rectangle GetVisibleTabRect(int index)
        {
            Rectangle retVal = GetTabRect(index);
            return GetVisibleRect(retVal);
        }

        /// <summary>
        /// Cuts the rectangle off at the scroller's left edge when the two overlap. Example: a tab
        /// from x 100 to 180 with the scroller starting at 150 gets width 50. A hidden scroller
        /// leaves the rectangle unchanged.
        /// </summary>
        public Rectangle GetVisibleRect(Rectangle tabRectangle)
        {
            Rectangle retVal = tabRectangle;

            Rectangle scrollerRectangle = ScrollerRectangle;
            scrollerRectangle.Intersect(retVal);
            if (!scrollerRectangle.IsEmpty)
                retVal.Width = Math.Min(retVal.Right, scrollerRectangle.Left) - retVal.Left;

            return retVal;
        }

        /// <summary>
        /// Returns Rectangle.Empty while the scroller isn't visible; otherwise its window rectangle
        /// in screen coordinates, turned into client coordinates.
        /// </summary>
        protected Rectangle ScrollerRectangle
        {
            get
            {
                IntPtr scrollerHandle = ScrollerHandle;

                if (!Win32Declarations.IsWindowVisible(scrollerHandle))
                    return Rectangle.Empty;

                RECT r = new RECT();
                Win32Declarations.GetWindowRect(scrollerHandle, ref r);
                Rectangle srect = new Rectangle(r.left, r.top, r.right - r.left, r.bottom - r.top);
                return RectangleToClient(srect);
            }
        }
    }

    /// <summary>
    /// Tab page that hosts an ITabPage's content control and owns a caption object drawn over its
    /// tab. The caption is created when the page is placed in a TabControlX and disposed on
    /// re-parenting or disposal.
    /// </summary>
    public class TabPageX : TabPage
    {
        ITabPage myPage;

        Control ContentControl
        {
            get { return myPage.TabContent; }
        }

        public ITabPage Page
        {
            get { return myPage; }
        }

        MyTabCaption myCaption = null;

        public TabPageX(ITabPage page)
        {
            myPage = page;
            Controls.Add(ContentControl);
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeCaption();

            base.Dispose(disposing);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // The parent must be a TabControlX or null; any other parent makes the cast throw.
            // Each new parent gets a fresh caption and passes on its font.
            TabControlX tabControl = (TabControlX)Parent;
            if (tabControl != null)
            {
                DisposeCaption();
                Font = tabControl.Font;
                myCaption = new MyTabCaption(tabControl, myPage);
                myCaption.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);
            }
        }

        void DisposeCaption()
        {
            if (myCaption != null)
            {
                // A new delegate over the same method and target compares equal, so this removes
                // the handler added earlier.
                myCaption.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
                myCaption.Dispose();
                myCaption = null;
            }

        }

        /// <summary>
        /// Text is set from CaptionUtil.CalculateSpaces for the caption's desired width, measured
        /// with this page's Font. The native tab sizes itself from Text.
        /// </summary>
        void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
        {
            using (Graphics g = Graphics.FromHwnd(Handle))
                Text = CaptionUtil.CalculateSpaces(size.Width, g, Font);
        }


        /// <summary>
        /// Left empty so base layout doesn't run; OnSizeChanged places the content.
        /// </summary>
        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
        }

        /// <summary>
        /// The content control fills the client area on every size change.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            if (ContentControl != null)
                ControlUtil.SetControlBounds(ContentControl, ClientRectangle.Location, ClientRectangle.Size);
        }

        /// <summary>
        /// The themed body is drawn only when BackColor equals Control. The constructor sets
        /// Transparent, so the base path is used unless BackColor is changed. The HDC is released
        /// after drawing.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            if (BackColor == SystemColors.Control) {
                IntPtr hdc = pevent.Graphics.GetHdc();
                Wrapper.DrawBackground("TAB", "BODY", null, hdc, 0, 0, Width, Height, 0, 0, Width, Height);
                pevent.Graphics.ReleaseHdc(hdc);
            }
            else
                base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// Called from OnDrawItem with the clipped caption area; does nothing before a caption
        /// exists.
        /// </summary>
        public void SetCaptionBounds(Rectangle r, bool isActive)
        {
            if (myCaption != null)
                myCaption.Update(r, isActive);
        }

        /// <summary>
        /// Moves the caption window under the given handle; the Alignment setter calls it after the
        /// window is recreated.
        /// </summary>
        public void ReassignCaptionHandle(IntPtr handle)
        {
            if (myCaption != null)
                Win32Declarations.SetParent(myCaption.Handle, handle);
        }
    }
}
