/*
 * Holds two adapters for a code-completion lookup window. LookupView republishes the window's
 * scrolling, current-item changes and closing as IView events, and it routes escape handling
 * through the host editor. LookupPositionProvider listens to those events and to host-editor
 * scrolling, raising PositionChanged so an attached popup is placed again beside the lookup's
 * current item. When the window is about to close, LookupView raises Closed, which detaches the
 * provider, and then disposes itself.
 */
namespace JetBrains.MelbeTra.UI.PopupManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using JetBrains.MelbeTra.Editor;
    using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
    using JetBrains.MelbeTra.UI.PopupManager;
    using JetBrains.MelbeTra.UI.PopupManager.Impl;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.UI.TipWindows;

    public partial class LookupPositionProvider : IPositionProvider 
    {
        /// <summary>
        /// Source of the lookup window whose current item the popup follows.
        /// </summary>
        private LookupView myLookupView;
        /// <summary>
        /// Right places the popup to the right of the item; with Choose also set, the popup falls
        /// back to the left when too little room remains.
        /// </summary>
        private RelativeLookupPosition myRelativeLookupPosition;
                
        public LookupPositionProvider(LookupView lookupView, RelativeLookupPosition relativeLookupPosition) 
        {
            myLookupView = lookupView;
            myRelativeLookupPosition = relativeLookupPosition;
        
            myLookupView.Scroll += new ScrollingEventHandler(Scrolled);
            myLookupView.Closed += new ClosedEventHandler(Closed);
            myLookupView.SelectionChanged += new SelectionChangeEventHandler(SelectionChanged);
            
            // Scrolling the host editor also counts as a position change.
            myLookupView.LookupWindow.HostEditor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(EditorScrolled);
        }

        private void EditorScrolled(object sender, VisibleAreaChangedEventArgs e) 
        {
            InvokePositionChanged();
        }

        private void SelectionChanged(IView sender) 
        {
            InvokePositionChanged();
        }

        private void Closed(IView sender) 
        {   
            Detach();

        }

        private void Scrolled(IView sender) 
        {
            InvokePositionChanged();
        }
                
        public event EventHandler PositionChanged;

        /// <summary>
        /// The popup's top lines up with the current item: the item's top within the window plus
        /// the window's top. Example: item top 32 in a window at 400 gives y 432.
        /// </summary>
        public Point GetPosition(ref Size size) {
            ILookupWindow lookupWindow = myLookupView.LookupWindow;

            Rectangle rcItem = lookupWindow.CurrentItemBounds;
            int locY = rcItem.Top + lookupWindow.Bounds.Top;
            int locX = 0;
    
            if ((myRelativeLookupPosition & RelativeLookupPosition.Right) == RelativeLookupPosition.Right)
            {
                locX = GetX(lookupWindow, rcItem, ref size, RelativeLookupPosition.Right);
                // Room left between locX and the right edge of the working area reported by
                // UIManager.
                int width = UIManager.Instance.WorkingArea.Width-locX;
                // With under 200 pixels and Choose set, the popup goes to the left instead.
                // Example: a working width of 1280 and a locX of 1150 leave 130, so the popup
                // flips left.
                if(width<200 && (myRelativeLookupPosition & RelativeLookupPosition.Choose) != 0)
        		{
    	    		locX = GetX(lookupWindow, rcItem, ref size, RelativeLookupPosition.Left);
                }
                else
                {
                	// Otherwise the popup takes the whole remaining width, which may widen or
                	// narrow it; without Choose this also happens below 200, for example at 130
                	// pixels.
                	size.Width = width;
                }
            }
            else 
            {
                locX = GetX(lookupWindow, rcItem, ref size, RelativeLookupPosition.Left);
            }
		

            return new Point(locX, locY);
        }

        public IView View 
        {
            get { return myLookupView;}
        }

        private void InvokePositionChanged() 
        {
            if (PositionChanged != null) 
            {
                PositionChanged(this, EventArgs.Empty);    
            }
        }

        /// <summary>
        /// Undoes each constructor subscription; it is called from the view's Closed handler.
        /// </summary>
        private void Detach() 
        {
            myLookupView.Scroll -= new ScrollingEventHandler(Scrolled);
            myLookupView.Closed -= new ClosedEventHandler(Closed);
            myLookupView.SelectionChanged -= new SelectionChangeEventHandler(SelectionChanged);

            myLookupView.LookupWindow.HostEditor.ScrollingModel.VisibleAreaChanged -= new VisibleAreaChangedEventHandler(EditorScrolled);
        }


    }



    public class LookupView : IView, IDisposable 
    {
        private ILookupWindow myLookupWindow;
        private EscapeManager myEscapeManager;
    
        public ILookupWindow LookupWindow 
        {
            get 
            {
                return myLookupWindow;
            }
        }
        
        public LookupView(ILookupWindow lookupWindow) 
        {
            myLookupWindow = lookupWindow;
        
            // Escape handlers are attached to the host editor, not to the lookup window itself.
            myEscapeManager = new EscapeManager(this);

            myLookupWindow.BeforeWindowClosed += new EventHandler(BeforeWindowClosed);
            myLookupWindow.CurrentItemChanged += new EventHandler(CurrentItemChanged);
            myLookupWindow.Scrolled += new EventHandler(Scrolled);
        }

        private void Scrolled(object sender, EventArgs e) 
        {
            // AnyAction is raised first, then Scroll.
            InvokeAnyAction();
            InvokeScroll();
        }

        private void CurrentItemChanged(object sender, EventArgs e) 
        {
            InvokeAnyAction();
            InvokeSelectionChanged();
        }

        private void BeforeWindowClosed(object sender, EventArgs e) 
        {
            // Closed is raised before Dispose so listeners still see a live window when they
            // detach.
            InvokeClosed();
            Dispose();
        }

        public event AnyActionEventHandler AnyAction;

        public event ScrollingEventHandler Scroll;

        public event SelectionChangeEventHandler SelectionChanged;
        
        public event ClosedEventHandler Closed;

        public void AddEscapeHandler(EscapeEventHandler escapeEventHandler) 
        {
            myEscapeManager.AddEscapeHandler(myLookupWindow.HostEditor, escapeEventHandler);
        }

        public void RemoveEscapeHandler(EscapeEventHandler escapeEventHandler) 
        {
            myEscapeManager.RemoveEscapeHandler(myLookupWindow.HostEditor, escapeEventHandler);
        }

        /// <summary>
        /// A lookup has no default placement; callers must pass their own provider, such as
        /// LookupPositionProvider.
        /// </summary>
        public IPositionProvider GetDefaultPositionProvider()
        {
            return null;
        }

        private void InvokeClosed() 
        {
            if (Closed != null) 
            {
                Closed(this);
            }
        }

        private void InvokeAnyAction() 
        {
            if (AnyAction != null) 
            {
                AnyAction(this);
            }
        }

        private void InvokeScroll() 
        {
            if (Scroll != null) 
            {
                Scroll(this);
            }
        }
        
        private void InvokeSelectionChanged() 
        {
            if (SelectionChanged != null) 
            {
                SelectionChanged(this);
            }
        }

        public void Dispose() {
            // Removes the three window subscriptions made in the constructor.
            myLookupWindow.BeforeWindowClosed -= new EventHandler(BeforeWindowClosed);
            myLookupWindow.CurrentItemChanged -= new EventHandler(CurrentItemChanged);
            myLookupWindow.Scrolled -= new EventHandler(Scrolled);
        }

    }

}
