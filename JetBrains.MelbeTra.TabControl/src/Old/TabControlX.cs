/*
 * Extends the WinForms TabControl to implement ITabControl over the parallel lists myPages (pages)
 * and myCaptions (TabCaptionX overlays), kept index-aligned with the base TabPages, where each
 * TabPageX wraps a page's content. Tabs are owner-drawn. Each tab's text is set from its caption's
 * desired width so the native header reserves room, and the caption control is then positioned
 * over it from OnDrawItem and UpdateTabs. Selection lives in mySelectedPage, is mirrored to
 * SelectedIndex and is announced by the changing and changed events. myUpdateSuspended stops
 * repositioning and resizing while the lists are mid-change. The child window with dialog ID 1 has
 * its window procedure replaced so its moves reposition captions, and its rectangle clips captions
 * under it.
 */
using JetBrains.MelbeTra.CommonControls ;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.TabControl.Old 
{
    /// <summary>
    /// Each page keeps three index-aligned entries, one each in myPages, myCaptions and the base
    /// TabPages collection.
    /// </summary>
    public class TabControlX : System.Windows.Forms.TabControl, ITabControl
    {
        protected bool myUpdateSuspended = false;
        protected ArrayList myPages = new ArrayList ();
        protected ArrayList myCaptions = new ArrayList ();
        protected bool myIsRemovingAllPages = false;
        protected ITabPage mySelectedPage = null;

        public TabControlX()
        {
            this.Alignment = TabAlignment.Bottom;
            // Owner drawing makes the base control raise OnDrawItem for each tab, which is where
            // captions are placed.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.SizeMode = TabSizeMode.Normal;
        }

        public TabAlignment Alignment
        {
            get
            {
                return base.Alignment;
            }
            set
            {
                if (base.Alignment == value)
                    return;

                // Changing the base alignment can recreate the native handle, so each caption is
                // parented again to the current Handle.
                base.Alignment = value;
                
                // Reparenting
                int count = base.TabCount;
                for(int i=0; i<count; i++)
                {
                    TabCaptionX caption = GetTabCaption(i);
                    Win32Declarations.SetParent(caption.Handle, Handle);
                }
                UpdateTabs();
            }
        }
        
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            // Ignores draw requests for indexes that have no page in myPages.
            if (e.Index >= 0 && e.Index < this.PageCount)
            {
                Rectangle rect = GetVisibleRect(new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height));
                TabCaptionX caption = GetTabCaption(e.Index);
                if (caption != null)
                    caption.Update(rect, e.State);
            }
        }

        #region ITabControl members

        public int PageCount
		{
			get	{ return myPages.Count; }
		}

		/// <summary>
		/// Returns a new array, so callers may close pages while iterating it.
		/// </summary>
		public ITabPage[] Pages
		{
			get	{ return (ITabPage[])myPages.ToArray(typeof(ITabPage)); }
		}

		public ITabPage SelectedPage
		{
			get { return mySelectedPage; }
			set
			{
			    // Read before the switch, so focus moves into the new content only if this control
			    // held focus beforehand.
			    bool containsFocus = ContainsFocus;
				if (mySelectedPage != value)
				{
					// Handlers see the old and new page before mySelectedPage changes; TabCaptionX
					// uses this to update its state.
					if (SelectedPageChanging != null)
					    SelectedPageChanging(this, mySelectedPage, value);

				    mySelectedPage = value;
					// Setting SelectedIndex re-enters this setter through OnSelectedIndexChanged
					// with the same page, so only the focus branch runs then. A null value gives
					// index -1.
					base.SelectedIndex = myPages.IndexOf(mySelectedPage);

                    if(containsFocus && mySelectedPage != null && !mySelectedPage.TabContent.ContainsFocus)
                        ControlUtil.FocusChildControl(mySelectedPage.TabContent, false);

					if (SelectedPageChanged != null)
                        SelectedPageChanged(this, EventArgs.Empty);
				}
				else if(containsFocus && mySelectedPage != null && !mySelectedPage.TabContent.ContainsFocus)
                    ControlUtil.FocusChildControl(mySelectedPage.TabContent, false);
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
            // Keeps mySelectedPage in step when the user clicks a native tab. During
            // RemoveAllPages the base collection is already empty while myPages is not, so the
            // selection is forced to null.
            SelectedPage = myIsRemovingAllPages ? null : GetPage(base.SelectedIndex);
		}

		public  ITabPage GetPage(int i)
		{
			// Out-of-range indexes, including -1 from an empty selection, yield null rather than
			// an exception.
			if (i < 0 || i >= myPages.Count)
				return null;

			return (ITabPage)myPages[i];
		}

		public int GetPageIndex(ITabPage tabPage)
		{
			return myPages.IndexOf(tabPage);
		}

		public int AddPage(ITabPage tabPage)
		{
		    return InsertPage(myPages.Count, tabPage);
		}

	    public int InsertPage(int pos, ITabPage tabPage)
	    {
            // Save selected page
            ITabPage oldSelectedPage = SelectedPage;

            // While suspended, UpdateTabs and UpdateTabSize return at once, so events raised
            // during insertion cannot act on half-updated lists.
            myUpdateSuspended = true;
            SuspendLayout();
            TabCaptionX tabCaption = new TabCaptionX(this, tabPage);
            tabCaption.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);
            TabPageX tabPageX = new TabPageX(tabPage.TabContent);
            if (pos == myPages.Count)
            {
                myPages.Add(tabPage);
                myCaptions.Add(tabCaption);
                TabPages.Add(tabPageX);
            }
            else
            {
                myPages.Insert(pos, tabPage);
                myCaptions.Insert(pos, tabCaption);

                // Rebuilds the base collection in the new order: inserting at 1 into [A,B] gives
                // [A,new,B].
                ArrayList pages = new ArrayList(TabPages);
                pages.Insert(pos, tabPageX);
                TabPages.Clear();
                TabPages.AddRange((TabPage[]) pages.ToArray(typeof(TabPage)));
            }
            ResumeLayout();
            // Keeps the previous selection; the first page added becomes selected because no
            // selection existed.
            SelectedPage = oldSelectedPage == null ? GetPage(0) : oldSelectedPage;
            myUpdateSuspended = false;
            // Runs only after suspension is cleared, because UpdateTabSize does nothing while
            // suspended.
            UpdateTabSize(pos, tabCaption.DesiredSize.Width);
            if(TabPageAdded != null)
                TabPageAdded(this, tabPage);
            return pos;
        }

		public void RemovePage(int pos)
		{
            RemovePage(GetPage(pos));
        }

		public void RemovePage(ITabPage tabPage)
		{
            // Pages not in the control give -1 and are ignored.
            int pos = GetPageIndex(tabPage);
            if(pos < 0 || pos >= PageCount)
                return;
            myUpdateSuspended = true;
            SuspendLayout ();
            
            TabCaptionX tabCaption = GetTabCaption(pos);
            tabCaption.Hide();
            myCaptions.RemoveAt(pos);
            
            try
            {
                TabPages.Remove(TabPages[pos]);
            }
            catch(Exception exception)
            {
                // The exception is logged and swallowed, and the page and caption entries are
                // still removed below.
                Logger.LogMessage("Error removing tab page {0}", TabPages[pos].Name);
                Logger.LogExceptionSilently(exception);
            }
			myPages.RemoveAt (pos);

            tabCaption.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
            tabCaption.Dispose();

            ResumeLayout ();
		    myUpdateSuspended = false;
            if(TabPageRemoved != null)
                TabPageRemoved(this, tabPage);
            // Brings mySelectedPage back in step with the index the base control chose after
            // removal; with no pages left it becomes null.
            SelectedPage = GetPage(base.SelectedIndex);
		}

		public void RemoveAllPages()
		{
		    // Base pages are cleared first while myIsRemovingAllPages forces a null selection.
		    // Captions are disposed and TabPageRemoved is raised in a loop while myPages is still
		    // intact, so GetPage(i) still returns each page; both lists are emptied last.
		    SuspendLayout ();
		    myIsRemovingAllPages = true;
		    myUpdateSuspended = true;
            TabPages.Clear ();
			for (int i=0; i<myPages.Count; i++)
			{
			    TabCaptionX tabCaption = GetTabCaption (i);
			    if (tabCaption != null)
			    {
			        tabCaption.Hide ();
			        tabCaption.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
			        tabCaption.Dispose ();
			    }
			    if (TabPageRemoved != null)
			        TabPageRemoved(this, GetPage(i));
            }
			myPages.Clear ();
			myCaptions.Clear ();
		    myUpdateSuspended = false;
            myIsRemovingAllPages = false;
  			ResumeLayout ();
		}

        // Selected event
        public event SelectedPageChangingHandler SelectedPageChanging = null;

	    // Removing events
	    private ArrayList myClosingHandlers = new ArrayList();
	    internal void ClosePage(ITabPage tabPage)
	    {
	        // Handlers run in registration order, and the first one returning false cancels the
	        // close. With no handlers, the page is always removed.
	        foreach (TabPageClosingHandler handler in myClosingHandlers)
	        {
	            if (!handler(this, tabPage))
	                return;
	        }
	        RemovePage(tabPage);
	    }


        public event EventHandler SelectedPageChanged = null;
        public event TabPageEventHandler TabPageAdded = null;
	    /// <summary>
	    /// Handlers are stored in a list so ClosePage can read each one's result; adding the same
	    /// handler twice has no effect.
	    /// </summary>
	    public event TabPageClosingHandler TabPageClosing
	    {
            add 
            {
                if(!myClosingHandlers.Contains(value))
                    myClosingHandlers.Add(value);
            }
	        remove
	        {
	            myClosingHandlers.Remove(value);
	        }
	    }

	    public event TabPageEventHandler TabPageRemoved = null;
        #endregion

        private const int WM_HSCROLL = 0x0114;
        private const int WM_WINDOWPOSCHANGED = 0x0047;

        protected IntPtr myScrollerHandle = IntPtr.Zero;
        protected Win32Declarations.WndProcCallBack myScrollerWndProc = null;
        protected IntPtr myPrevScrollerWndProc = IntPtr.Zero;

        /// <summary>
        /// Trims the width so the rectangle stops at the scroller's left edge. A tab at
        /// (200,0,80,20) with the scroller's left edge at 250 gets width 50. A hidden scroller
        /// yields an empty rectangle, which leaves the tab unchanged.
        /// </summary>
        public Rectangle GetVisibleRect(Rectangle tabRectangle)
        {
            Rectangle newRect = tabRectangle;
            Rectangle scroll = ScrollerRectangle;
            scroll.Intersect(newRect);
            if (!scroll.IsEmpty)
                newRect.Width = Math.Min(newRect.Right, scroll.Left) - newRect.Left; 
            return newRect;
        }

        public Rectangle GetVisibleTabRect(ITabPage page)
        {
            int index = GetPageIndex(page);
            Rectangle tabRect = GetTabRect(index);
            Rectangle scroll = ScrollerRectangle;
            scroll.Intersect(tabRect);
            if (!scroll.IsEmpty)
                tabRect.Width = Math.Min(tabRect.Right, scroll.Left) - tabRect.Left;
            if (page == SelectedPage)
            {
                // Shifts the selected tab by 2 pixels, up for bottom alignment and down otherwise.
                int caption_offcet = (Alignment == TabAlignment.Bottom) ? -2 : 2;
                tabRect.Y += caption_offcet;
            }
            return tabRect;
        }

        protected TabCaptionX GetTabCaption(int i)
        {
            if (i < 0 || i >= myCaptions.Count)
                return null;
            return (TabCaptionX) myCaptions[i];
        }
        
        public void UpdateTabs()
        {
            if(myUpdateSuspended)
                return;
            int tabcount = myCaptions.Count;
            for(int i=0; i<tabcount; i++)
            {
                ITabPage page = GetPage(i);
                Rectangle rect = GetVisibleTabRect(page);
                // Repositions every caption from its clipped tab rectangle and its selection
                // state.
                GetTabCaption(i).Update(rect, (page == SelectedPage) ? DrawItemState.Selected : DrawItemState.None);
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc (ref m );

            // A horizontal scroll moves the tabs, so captions are repositioned after the base
            // handling.
            if (m.Msg == WM_HSCROLL)
            {
                UpdateTabs();
            }
        }
        
        protected IntPtr ScrollerHandle
        {
            get
            {
                // Looked up lazily and, while not found, again on each access. Once found, its
                // window procedure is replaced and the previous one kept for chaining.
                if (myScrollerHandle == IntPtr.Zero)
                {
                    myScrollerHandle = Win32Declarations.GetDlgItem(this.Handle, 1);
                    if (myScrollerHandle != IntPtr.Zero)
                    {
                        // The delegate is held in a field so it is not garbage-collected while
                        // native code still calls it.
                        myScrollerWndProc = new Win32Declarations.WndProcCallBack(ScrollerWndProc);
                        myPrevScrollerWndProc = Win32Declarations.SetWindowLong(myScrollerHandle, Win32Declarations.GWL_WNDPROC,
                                                                                myScrollerWndProc);
                    }
                }
                return myScrollerHandle;
            }
        }

        private IntPtr ScrollerWndProc(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            // Every message goes to the original procedure first; only afterwards are captions
            // repositioned when the scroller's position changes.
            IntPtr result = Win32Declarations.CallWindowProc(myPrevScrollerWndProc, myScrollerHandle, Msg, wParam, lParam);
            if (Msg == WM_WINDOWPOSCHANGED)
            {
                UpdateTabs();
            }

            return result;
        }
        
        protected Rectangle ScrollerRectangle
        {
            get
            {
                IntPtr scroller = ScrollerHandle;
                if (!Win32Declarations.IsWindowVisible( scroller))
                    return System.Drawing.Rectangle.Empty; // return empty rectangle - scroller is hidden

                RECT r = new RECT();
                Win32Declarations.GetWindowRect(scroller, ref r);
                Rectangle Result = new System.Drawing.Rectangle(r.left, r.top, r.right - r.left, r.bottom - r.top);
                // GetWindowRect gives screen coordinates, and this converts them to this control's
                // client coordinates.
                Result = RectangleToClient(Result);
                return Result;
            }
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);
        }
        
        protected void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
        {
            // Finds the caption's index by reference; senders that are not captions of this
            // control are ignored.
            int iPage = myCaptions.IndexOf(iPreferredSize);
            if (iPage >= 0)
                UpdateTabSize(iPage, size.Width);
        }
        protected void UpdateTabSize(int iPage, int width)
        {
            if(myUpdateSuspended)
                return;
            Logger.Assert(iPage >= 0 && iPage < PageCount);
            TabPage tap = TabPages[iPage];
            using (Graphics g = Graphics.FromHwnd(Handle))
            {
                // Tab width follows the tab text, so the text is derived from the caption width
                // plus 5 pixels in this font. A 76-pixel caption asks for 81 pixels, and Refresh
                // then redraws so captions are placed again.
                tap.Text = CaptionUtil.CalculateSpaces(width + 5, g, Font);
            }
            Refresh();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Passes focus to the selected page's content; base handling runs only when there is
            // no page or its content already has focus.
            if(SelectedPage != null && !SelectedPage.TabContent.ContainsFocus)
                ControlUtil.FocusChildControl(SelectedPage.TabContent, false);
            else
                base.OnGotFocus (e);
        }
    }
}
