/*
 * Hosts tool windows along one edge around an inner control that fills the space left over. Docked
 * windows sit on a stack in myVisibleWindows whose top is the current docked window, sized by a
 * splitter. A single floating window is laid over them and sized by a separate resizer. Push, Pop
 * and the dock toggle change which window is current or floating and then call LayoutControls,
 * which places every child according to Side. When the side panel loses its last child, the
 * control gives its inner control back to its parent and disposes itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal class OnSideControl : InternalControlBase
    {
        internal OnSideWindowPanel WindowPanel
        {
            get
            {
                return myWindowPanel;
            }
        }
        

        /// <summary>
        /// Panel of the main form for this side; its children decide when this control removes
        /// itself.
        /// </summary>
        protected OnSideWindowPanel myWindowPanel = null;

        protected SplitterControl mySplitter = null;
        protected ResizerControl myResizer = null;

        protected OnSideToolWindow myDockedWindow = null;
        protected OnSideToolWindow myFloatingWindow = null;

        /// <summary>
        /// Docked windows in the order they were shown; the last entry is the current docked
        /// window, and Push removes an earlier copy first, so a window is listed at most once.
        /// </summary>
        private ArrayList myVisibleWindows = new ArrayList();

        /// <summary>
        /// Registers itself with the main form's panel for this side, which requires the main form
        /// to be a MainForm. The resizer reports both moving and moved positions to one handler, so
        /// the floating window follows the drag live.
        /// </summary>
        public OnSideControl(DropType side, Control innerControl)
          :  base(innerControl)
        {
            myWindowPanel = ((MainForm) WindowManager.Instance.MainForm).GetWindowPanel(side);
            myWindowPanel.OnSideControl = this;
            mySplitter = new SplitterControl(DropTypeUtil.IsDropHorizontal(side));
            mySplitter.SplitterMoved += new SplitterControl.SplitterMoveHandler(OnSplitterMoved);
            Controls.Add(mySplitter);
            myResizer = new ResizerControl(side);

            myResizer.SplitterMoving += new SplitterControl.SplitterMoveHandler(OnResizerMove);
            myResizer.SplitterMoved += new SplitterControl.SplitterMoveHandler(OnResizerMove);

            Controls.Add(myResizer);
            LayoutControls();
        }

        public DropType Side
        {
            get
            {
                return myWindowPanel.Side;
            }
        }

        /// <summary>
        /// Only the docked window's desired size counts; the floating window is ignored, and with
        /// no docked window the result is empty.
        /// </summary>
        public override Size CalculateDesiredSize()
        {
            return DesiredSize = myDockedWindow != null ? myDockedWindow.DesiredSize : Size.Empty;
        }

        /// <summary>
        /// Turns the splitter position into a new size for the docked window, which must exist.
        /// Left side with the window at 0 and pos 250 gives Width 250. On the right and bottom, the
        /// 3 subtracted matches the 3 that LayoutControls leaves between splitter and window, so an
        /// unmoved splitter keeps the size: Right - (Left - 3) - 3 equals the old width.
        /// </summary>
        private void OnSplitterMoved(SplitterControl splitter, int pos)
        {
            switch(Side)
            {
                case DropType.DROP_LEFT :
                    myDockedWindow.Width = pos - myDockedWindow.Left;
                    break;
                case DropType.DROP_RIGHT :
                    myDockedWindow.Width = myDockedWindow.Right - pos - 3;
                    break;
                case DropType.DROP_TOP :
                    myDockedWindow.Height = pos - myDockedWindow.Top;
                    break;
                case DropType.DROP_BOTTOM :
                    myDockedWindow.Height = myDockedWindow.Bottom - pos - 3;
                    break;
            }

            LayoutControls();
        }
        /// <summary>
        /// Derives only the floating window's thickness from the resizer position and keeps its
        /// other dimension; on the right and bottom the resizer's own width or height is
        /// subtracted.
        /// </summary>
        private void OnResizerMove(SplitterControl splitter, int pos)
        {
            Size newSize = myFloatingWindow.Size;

            switch(Side)
            {
                case DropType.DROP_LEFT :
                    newSize.Width = pos - myFloatingWindow.Left;
                    break;
                case DropType.DROP_RIGHT :
                    newSize.Width = myFloatingWindow.Right - pos - splitter.Width;
                    break;
                case DropType.DROP_TOP :
                    newSize.Height = pos - myFloatingWindow.Top;
                    break;
                case DropType.DROP_BOTTOM :
                    newSize.Height = myFloatingWindow.Bottom - pos - splitter.Height;
                    break;
            }
            LayoutFloatingControls(newSize);
        }

        /// <summary>
        /// Places the floating window flush against this control's edge at the given thickness and
        /// puts the resizer on its inner side, kept 20 pixels from either end. Right side with
        /// Width 800 and a window 300 wide: X is 500, the resizer sits at 497 and may move between
        /// 20 and 780. With no floating window the resizer is hidden at -1.
        /// </summary>
        private void LayoutFloatingControls(Size newFloatingWindowSize)
        {
            if (myFloatingWindow == null)
            {
                myResizer.SetLocation(-1, false);
                return;
            }

            if (!Controls.Contains(myFloatingWindow))
            {
                Controls.Add(myFloatingWindow);
            }

            // The floating window goes above the docked window and inner control, and the resizer
            // above it so it can still be grabbed.
            myFloatingWindow.BringToFront();
            myResizer.BringToFront();

            int windowWidth = newFloatingWindowSize.Width;
            int windowHeight = newFloatingWindowSize.Height;

            switch(Side)
            {
                case DropType.DROP_LEFT :
                    myFloatingWindow.SetBounds(0, 0, windowWidth, Height);

                    myResizer.SetLocation(myFloatingWindow.Right, true);
                    myResizer.SetRange(myFloatingWindow.Left + 20, Width - 20);
                    break;
                case DropType.DROP_RIGHT :
                    myFloatingWindow.SetBounds(Width - windowWidth, 0, windowWidth, Height);				

                    myResizer.SetLocation(myFloatingWindow.Left - 3, true);
                    myResizer.SetRange(20, myFloatingWindow.Right - 20);
                    break;
                case DropType.DROP_TOP :
                    myFloatingWindow.SetBounds(0, 0, Width, windowHeight);

                    myResizer.SetLocation(myFloatingWindow.Bottom, true);
                    myResizer.SetRange(myFloatingWindow.Top + 20, Height - 20);
                    break;
                case DropType.DROP_BOTTOM :
                    myFloatingWindow.SetBounds(0, Height - windowHeight, Width, windowHeight);

                    myResizer.SetLocation(myFloatingWindow.Top - 3, true);
                    myResizer.SetRange(20, myFloatingWindow.Bottom - 20);
                    break;
            }
        }

        /// <summary>
        /// Windows that are neither docked nor floating keep their thickness but are stretched
        /// along the edge like the docked window. The splitter goes just past the docked window and
        /// shows only while that window is docked, and the inner control fills the rest. Left side,
        /// Width 800, docked window 200 wide: window at 0..200, splitter at 200, inner control from
        /// the splitter's Right to 800. Without a docked window the splitter is hidden at the edge
        /// and the inner control takes everything.
        /// </summary>
        public override void LayoutControls()
        {
            bool dockedWindowIsVisible = myDockedWindow != null && myDockedWindow.IsDocked;

            ArrayList invisibleWindows = GetInvisibleWindows();

            switch(Side)
            {
                case DropType.DROP_LEFT :
                    foreach(OnSideToolWindow w in invisibleWindows)
                    {
                        w.SetBounds(0, 0, w.Width, Height);
                    }
                
                    if (myDockedWindow != null)
                    {
                        myDockedWindow.SetBounds(0, 0, myDockedWindow.Width, Height);
                        mySplitter.SetLocation(myDockedWindow.Right, dockedWindowIsVisible);
                        mySplitter.SetRange(0, -65535);
                    }
                    else
                    {
                        mySplitter.SetLocation(0, false);
                    }
                    myInnerControl.SetBounds(mySplitter.Right, 0, Width - mySplitter.Right, Height);
                    break;
                case DropType.DROP_RIGHT :
                    foreach(OnSideToolWindow w in invisibleWindows)
                    {
                        w.SetBounds(Width - w.Width, 0, w.Width, Height);
                    }
                    if (myDockedWindow != null)
                    {
                        myDockedWindow.SetBounds(Width - myDockedWindow.Width, 0, myDockedWindow.Width, Height);
                        mySplitter.SetLocation(myDockedWindow.Left - (dockedWindowIsVisible ? 3 : 0), dockedWindowIsVisible);
                        mySplitter.SetRange(-65535, Width);
                    }
                    else
                    {
                        mySplitter.SetLocation(Width, false);
                    }
                    myInnerControl.SetBounds(0, 0, mySplitter.Left, Height);
                    break;
                case DropType.DROP_TOP :
                    foreach(OnSideToolWindow w in invisibleWindows)
                    {
                        w.SetBounds(0, 0, Width, w.Height);
                    }
                    if (myDockedWindow != null)
                    {
                        myDockedWindow.SetBounds(0, 0, Width, myDockedWindow.Height);
                        mySplitter.SetLocation(myDockedWindow.Bottom, dockedWindowIsVisible);
                        mySplitter.SetRange(0, -65535);
                    }
                    else
                    {
                        mySplitter.SetLocation(0, false);
                    }
                    myInnerControl.SetBounds(0, mySplitter.Bottom, Width, Height - mySplitter.Bottom);
                    break;
                case DropType.DROP_BOTTOM :
                    foreach(OnSideToolWindow w in invisibleWindows)
                    {
                        w.SetBounds(0, Height - w.Height, Width, w.Height);
                    }
                    if (myDockedWindow != null)
                    {
                        myDockedWindow.SetBounds(0, Height - myDockedWindow.Height, Width, myDockedWindow.Height);
                        mySplitter.SetLocation(myDockedWindow.Top - (dockedWindowIsVisible ? 3 : 0), dockedWindowIsVisible);
                        mySplitter.SetRange(-65535, Height);
                    }
                    else
                    {
                        mySplitter.SetLocation(Height, false);
                    }
                    myInnerControl.SetBounds(0, 0, Width, mySplitter.Top);
                    break;
                // Any other side returns before the floating layout and moves nothing.
                default :
                    return;
            }

            // Runs last so the floating window is stacked over everything laid out above.
            LayoutFloatingControls(myFloatingWindow != null ? myFloatingWindow.Size : new Size(0, 0));
            
        }

        /// <summary>
        /// Hides the previous window through its tool window's Hidden flag, then unhides and raises
        /// the new one; null only hides the old one. The stack and the layout are left as they are.
        /// </summary>
        public OnSideToolWindow CurrentToolWindow
        {
            get 
            {
                return myDockedWindow;
            }
            set
            {
                if (myDockedWindow != null)
                {
                    myDockedWindow.ToolWindow.Hidden = true;
                }

                myDockedWindow = value;
                if (myDockedWindow != null)
                {
                    myDockedWindow.ToolWindow.Hidden = false;
                    myDockedWindow.BringToFront();
                }
            }
        }

        /// <summary>
        /// Moves the window to the top of the stack and sends the old current window to the back
        /// before making the new one current.
        /// </summary>
        internal void Push(OnSideToolWindow onSide)
        {
            if (myVisibleWindows.Contains(onSide))
            {
                myVisibleWindows.Remove(onSide);
            }
            myVisibleWindows.Add(onSide);

            if (CurrentToolWindow != null)
            {
                CurrentToolWindow.SendToBack();
            }
            CurrentToolWindow = onSide;
            LayoutControls();
        }

        /// <summary>
        /// Drops the top entry, whichever window it is, and makes the new top current, or null once
        /// the stack is empty; an empty stack is tolerated.
        /// </summary>
        internal void Pop()
        {
            if (myVisibleWindows.Count > 0)
            {
                myVisibleWindows.RemoveAt(myVisibleWindows.Count - 1);
            }
            CurrentToolWindow = myVisibleWindows.Count > 0 ? (OnSideToolWindow) myVisibleWindows[myVisibleWindows.Count - 1] : null;
            LayoutControls();
        }

        /// <summary>
        /// Walks up the parents to the nearest InternalControl; with none, the error is logged and
        /// null returned.
        /// </summary>
        private InternalControl GetInternalControl()
        {
            for(Control c = Parent; c != null; c = c.Parent)
            {
                InternalControl result = c as InternalControl;
                if (result != null)
                {
                    return result;
                }
            }
            Logger.LogError("Cannot find InternalControl");
            return null;
        }

        /// <summary>
        /// Duration given to AnimateWindow, which counts it in milliseconds.
        /// </summary>
        private static readonly IntPtr ANIMATION_TIME = new IntPtr(200);

        /// <summary>
        /// Removes the window from the docked stack or the floating slot, then from Controls. For
        /// the current docked window, Pop marks it hidden through CurrentToolWindow, so its Hidden
        /// flag is saved and restored around the call.
        /// </summary>
        public void RemoveToolWindow(OnSideToolWindow onSideToolWindow)
        {
            if (onSideToolWindow.IsDocked)
            {
                if (onSideToolWindow == myDockedWindow)
                {                    
                    bool hidden = onSideToolWindow.ToolWindow.Hidden;
                    Pop();
                    onSideToolWindow.ToolWindow.Hidden = hidden;
                }
                else
                {
                    myVisibleWindows.Remove(onSideToolWindow);
                }
            }
            else
            {
                Controls.Remove(onSideToolWindow);
                myFloatingWindow = null;
            }

            Controls.Remove(onSideToolWindow);

            // With no children left in the side panel, drops are allowed again on this side, the
            // panel forgets this control, the parent (which must be an InternalControlBase) takes
            // back the inner control and relays out, and this control is disposed.
            if (!WindowPanel.HasChildren)
            {
                GetInternalControl().AllowDrop(Side);
                WindowPanel.OnSideControl = null;
                InternalControlBase parent = Parent as InternalControlBase;
                parent.InnerControl = InnerControl;
                parent.LayoutControls();
                Dispose();
            }
        }

        /// <summary>
        /// New windows start at half this control's width and height; the first show adds and
        /// pushes them without animation.
        /// </summary>
        public void AddToolWindow(ToolWindow toolWindow)
        {
            OnSideToolWindow sideToolWindow = new OnSideToolWindow(this, toolWindow);
	        sideToolWindow.Size = new Size(this.Width / 2, this.Height / 2);
	        ShowToolWindow(sideToolWindow);
        }

        /// <summary>
        /// A window not yet among the children is added and pushed at once. Otherwise it slides in
        /// away from its edge, such as left to right on the left side, and is pushed if docked or
        /// made the floating window if not; focus then moves on from its tool window.
        /// </summary>
        public void ShowToolWindow(OnSideToolWindow sideToolWindow)
        {
            if (!Controls.Contains(sideToolWindow))
            {
                Controls.Add(sideToolWindow);
                Push(sideToolWindow);
                return;
            }

            uint side = 0;
            switch(Side)
            {
                case DropType.DROP_LEFT   : side = Win32Declarations.AW_HOR_POSITIVE; break;
                case DropType.DROP_RIGHT  : side = Win32Declarations.AW_HOR_NEGATIVE; break;
                case DropType.DROP_TOP    : side = Win32Declarations.AW_VER_POSITIVE; break;
                case DropType.DROP_BOTTOM : side = Win32Declarations.AW_VER_NEGATIVE; break;
            }

            Win32Declarations.AnimateWindow(sideToolWindow.Handle, ANIMATION_TIME, new IntPtr(Win32Declarations.AW_SLIDE + Win32Declarations.AW_ACTIVATE + side));
            if (sideToolWindow.IsDocked)
            {
                Push(sideToolWindow);
            }
            else
            {
                myFloatingWindow = sideToolWindow;
                LayoutFloatingControls(sideToolWindow.Size);
                sideToolWindow.ToolWindow.Hidden = false;
            }
            SelectNextControl(sideToolWindow.ToolWindow as Control, true, true, true, false);

        }

        /// <summary>
        /// Mirrors ShowToolWindow with the opposite slide direction. Layout is updated first, then
        /// the window is raised so the hide animation shows above its neighbours, sent to the back
        /// and finally marked hidden.
        /// </summary>
        public void HideToolWindow(OnSideToolWindow sideToolWindow)
        {
            uint side = 0;

            switch(Side)
            {
                case DropType.DROP_LEFT   : side = Win32Declarations.AW_HOR_NEGATIVE; break;
                case DropType.DROP_RIGHT  : side = Win32Declarations.AW_HOR_POSITIVE; break;
                case DropType.DROP_TOP    : side = Win32Declarations.AW_VER_NEGATIVE; break;
                case DropType.DROP_BOTTOM : side = Win32Declarations.AW_VER_POSITIVE; break;
            }

            if (sideToolWindow.IsDocked)
            {
                Pop();
            }
            else
            {
                myResizer.SetLocation(-1, false);
                myFloatingWindow = null;
                LayoutFloatingControls(new Size(0, 0));

            }

            sideToolWindow.BringToFront();
            Win32Declarations.AnimateWindow(sideToolWindow.Handle, ANIMATION_TIME, new IntPtr(Win32Declarations.AW_SLIDE + Win32Declarations.AW_HIDE + side));
            sideToolWindow.SendToBack();

            sideToolWindow.ToolWindow.Hidden = true;
        }

        /// <summary>
        /// IsDocked flips only after Pop or Push, so their layouts still see the old state and the
        /// final LayoutControls applies the new one. Hidden is cleared at the end because Pop,
        /// through CurrentToolWindow, marks the popped window hidden.
        /// </summary>
        public void ToggleDockState(OnSideToolWindow sideToolWindow)
        {
            ToolWindow window = (ToolWindow) sideToolWindow.ToolWindow;
            if (sideToolWindow.IsDocked)
            {
                Pop();
                myFloatingWindow = sideToolWindow;
            }
            else
            {
                myFloatingWindow = null;
                Push(sideToolWindow);
            }

            sideToolWindow.IsDocked = !sideToolWindow.IsDocked;
            sideToolWindow.Focus();
            window.Hidden = false;
            LayoutControls();
        }

        /// <summary>
        /// Every child OnSideToolWindow except the current docked and the floating window.
        /// </summary>
        private ArrayList GetInvisibleWindows()
        {
            ArrayList result = new ArrayList();
            foreach(Control c in Controls)
            {
                OnSideToolWindow w = c as OnSideToolWindow;
                if (w != null && w != myDockedWindow && w != myFloatingWindow)
                {
                    result.Add(w);
                }
            }
            return result;
        }
    }
}
