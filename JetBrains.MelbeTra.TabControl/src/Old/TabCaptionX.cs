/*
 * Provides a control laid over one tab header of a TabControlX, hosting the page's caption control
 * and a close button that appears only on the selected, closable tab. The owner calls Update with
 * the tab's visible rectangle and draw state, which places this control, then the close button and
 * caption inside it. Caption size changes and selection changes recompute DesiredSize. The
 * constructor attaches the control to the tab control's native window, and Dispose detaches it and
 * removes every event subscription it made. Clicking or focusing it selects its page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls ;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using System.Reflection ;

namespace JetBrains.MelbeTra.TabControl.Old 
{
	public sealed class TabCaptionX : ControlWithDesiredSize
	{
        private TabControlX myTabControl = null;
        private ITabPage myTabPage = null;
        private CloseTabButton myCloseButton = null;
        private ITabCaption myCaptionControl = null;
        /// <summary>
        /// The last draw state received, either from Update or from a selection change;
        /// ShowCloseButton reads it.
        /// </summary>
        private DrawItemState myState = DrawItemState.None;

        public TabCaptionX(TabControlX tabControl, ITabPage tabPage)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            TabStop = true;
            BackColor = SystemColors.Control;

            myTabPage = tabPage;
            myTabControl = tabControl;

            myCaptionControl = tabPage.TabCaption;
            myCaptionControl.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);

            myTabControl.SelectedPageChanging += new SelectedPageChangingHandler(OnSelectedPageChanging);
            Font = myTabControl.Font;

            myCloseButton = new CloseTabButton();
            myCloseButton.Click+=new EventHandler(OnCloseClick);
            Controls.Add(myCloseButton);

            Controls.Add(myCaptionControl.Control);
            myCaptionControl.Control.Click +=new EventHandler(OnControlClick);
            // Starts with zero size; the first Update call gives it real bounds.
            SetBounds(0, 0, 0, 0);
            // Parents this control to the tab control at the native window level so it sits over
            // the tab strip, and BringToFront keeps it above sibling windows.
            Win32Declarations.SetParent(Handle, tabControl.Handle);
            BringToFront();
            // InsertPage reads DesiredSize right after construction to size the tab, so it must be
            // computed here.
            CalculateDesiredSize();
        }

        private void OnSelectedPageChanging(ITabControl tabControl, ITabPage oldPage, ITabPage newPage)
        {
            // Runs before the tab control stores the new selection, so the state, and with it
            // close-button visibility, already reflects the page about to become selected.
            myState = (newPage == myTabPage) ? DrawItemState.Selected : DrawItemState.None;
            CalculateDesiredSize();
        }

        private void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
        {
            CalculateDesiredSize();
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            Logger.LogMessage("On Tab close click ");
            // Goes through ClosePage rather than RemovePage, so a closing handler can still veto
            // the close.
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
        
        private void SelectPage()
        {
            myTabControl.SelectedPage = myTabPage;
        }
        
        /// <summary>
        /// Tabbing into the caption selects its page, just as a click does.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            SelectPage();
        }

        #region My Privates
        
        private bool ShowCloseButton
        {
            get
            {
                // The close button is offered only on the selected tab, and only when the page
                // allows closing.
                return myTabPage.CanClose && (myState == DrawItemState.Selected);
            }
        }
		
		#endregion
		
        #region Overrides
        
        /// <summary>
        /// Default layout is suppressed; children are positioned only by Update.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
        }
        
        #endregion
        
        #region Class API
        
		/// <summary>
		/// Insets depend on alignment and selection. With rect (100,0,80,20) and Top alignment, a
		/// selected caption gets (104,4,70,12) and an unselected one (102,2,76,20). With Bottom
		/// alignment they get (106,4,70,12) and (102,-2,76,18).
		/// </summary>
		public void Update(Rectangle rect, DrawItemState state)
		{
            this.myState = state;
		    TabAlignment alignment = myTabControl.Alignment;
		    switch (alignment)
		    {
		        case TabAlignment.Top:
		            if(myState == DrawItemState.Selected)
		            {
		                SetBounds(rect.Left + 4, rect.Top + 4, rect.Width - 10, rect.Height - 8,
		                    BoundsSpecified.All);
		                // Raises the selected caption above neighbouring captions where their
		                // bounds overlap.
		                BringToFront();
		            }
		            else
		            {
		                SetBounds(rect.Left + 2, rect.Top + 2, rect.Width - 4, rect.Height, BoundsSpecified.All);
		            }
		            break;
		        case TabAlignment.Bottom:
		            if(myState == DrawItemState.Selected)
		            {
		                SetBounds(rect.Left + 6, rect.Top + 4, rect.Width - 10, rect.Height - 8,
		                    BoundsSpecified.All);
		                BringToFront();
		            }
		            else
		            {
		                SetBounds(rect.Left + 2, rect.Top - 2, rect.Width - 4, rect.Height - 2, BoundsSpecified.All);
		            }
		            break;
		        default:
		            // Left and Right alignments only log an error, and the bounds keep their
		            // previous values.
		            Logger.LogError("Unsuported alignment {0}", myTabControl.Alignment);
		            break;
		    }
		    Rectangle r = ClientRectangle;
		    // Leaves a one-pixel border: a 70x12 client area gives r = (1,1,68,10).
		    r.Inflate(-1, -1);
		    int closeWidth = r.Width;
			if(ShowCloseButton)
			{
                // The close button is a square with side r.Height at the right edge. For r =
                // (1,1,68,10), closeWidth is 58, so the button takes (58,1,10,10) and the caption
                // takes (1,1,57,10).
                closeWidth = r.Width - r.Height;
				myCloseButton.SetBounds(closeWidth, r.Top, r.Height, r.Height);
			}
			else
			{
                HideCloseButton();
			}
            myCaptionControl.Control.SetBounds(r.Left, r.Top, closeWidth - r.Left, r.Height, BoundsSpecified.All);
            myCaptionControl.Control.Refresh();
		}

        private void HideCloseButton()
        {
            // Hides the button by moving it to (-1,-1) with zero size rather than by changing its
            // visibility.
            myCloseButton.SetBounds(-1, -1, 0, 0, BoundsSpecified.All);
        }

        #endregion

        #region IPrefered Size interface
        
		/// <summary>
		/// Adds a square of caption height for the close button when it is shown. A 60x16 caption
		/// gives 76x16 on the selected closable tab and 62x16 otherwise.
		/// </summary>
		public override Size CalculateDesiredSize()
        {
            Size captionSize = myCaptionControl.DesiredSize;
            if(ShowCloseButton)
            {
                captionSize.Width += captionSize.Height;
            }
            else
            {
                HideCloseButton();
				captionSize.Width += 2; // without this equals on desired size will be wrong
            }
            return DesiredSize = captionSize;
        }
        
        #endregion
        
		#region Disposable

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			    // Detaches the native parent first, then removes every handler added in the
			    // constructor so the tab control and caption control no longer call into a
			    // disposed object.
			    Win32Declarations.SetParent(Handle, IntPtr.Zero);
                myCloseButton.Click -=new EventHandler(OnCloseClick);
                myCaptionControl.Control.Click -=new EventHandler(OnControlClick);
                myCaptionControl.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
                // Taking the caption control out of Controls keeps base.Dispose, which disposes
                // child controls, from disposing it.
                Controls.Remove(myCaptionControl.Control);
                myTabControl.SelectedPageChanging -= new SelectedPageChangingHandler(OnSelectedPageChanging);
			}
			base.Dispose(disposing);
		}

		#endregion
        
		#region Close Button

		/// <summary>
		/// Panel that paints one of three images according to hover and press state, and offers a
		/// "Close" tooltip.
		/// </summary>
		private class CloseTabButton : Panel, ITooltipProvider
		{
		    private static Image LoadImage(string name)
		    {
		        // For example, name "Raised" loads the resource "CloseRaised.gif" from this
		        // assembly.
		        string imagename = string.Format("Close{0}.gif", name);
		        return ResourceLoader.GetImage(imagename, Assembly.GetExecutingAssembly());
		    }
		    
		    /// <summary>
		    /// Loaded once per type and shared by every close button.
		    /// </summary>
		    private static readonly Image IMG_NORMAL  = LoadImage("Normal");
            private static readonly Image IMG_RAISED  = LoadImage("Raised");
            private static readonly Image IMG_PUSHED  = LoadImage("Pushed");

            private Image myImage = IMG_NORMAL;
		    private bool myMouseOver = false;
		    private MouseButtons myMouseButton = MouseButtons.None;

			public CloseTabButton()
			{
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.UserMouse, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.StandardClick, true);
                SetStyle(ControlStyles.Selectable, false);
			}

            protected override void OnPaint(PaintEventArgs e)
            {
                // Centres the image unscaled: a 10-pixel-wide button with an 8-pixel image draws
                // at x = 1.
                int x = (Width - myImage.Width) / 2;
                int y = (Height - myImage.Height) / 2;
                e.Graphics.DrawImageUnscaled(myImage, x, y);
            }

            private void UpdateImage()
            {
                
                Image image;
                // Left button held over the button gives the pushed image, hovering without it
                // gives the raised image, and anything else gives the normal one.
                if (myMouseButton == MouseButtons.Left)
                    image = (myMouseOver) ? IMG_PUSHED : IMG_NORMAL;
                else
                    image = (myMouseOver) ? IMG_RAISED : IMG_NORMAL;
                // Repaints only when the chosen image actually changes.
                if (myImage != image)
                {
                    myImage = image;
                    Invalidate();
                }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // Only the first left press starts tracking and shows the pushed image; the last
                // line then records whichever button was pressed.
                if (myMouseButton == MouseButtons.None)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        myMouseOver = true;
                        myMouseButton = e.Button;
                        UpdateImage();
                    }
                }

                myMouseButton = e.Button;
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // Releasing the tracked button clears the hover and press state. Releasing any
                // other button requests mouse capture instead.
                if (e.Button == myMouseButton)
                {
                    myMouseOver = false;
                    myMouseButton = MouseButtons.None;
                    UpdateImage();
                    return;
                }
                Capture = true;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                // Recomputes hover from the pointer position, so dragging a pressed button off its
                // area reverts it to the normal image.
                bool mouseOver = ClientRectangle.Contains(new Point(e.X, e.Y));
                if (mouseOver != myMouseOver)
                {
                    myMouseOver = mouseOver;
                    UpdateImage();
                }
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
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
                // Click is passed on only while the tracked button is the left one, so other
                // buttons do not close the tab.
                if (myMouseButton == MouseButtons.Left)
                    base.OnClick(e);
            }
            
            #region ITooltipProvider Members

            public ITooltipInfo GetTooltip(Point point)
            {
                return new ToolTipInfo("Close", this);
            }

            #endregion
        }
        

		#endregion

	}
}
