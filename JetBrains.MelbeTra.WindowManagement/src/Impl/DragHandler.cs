/*
 * Runs mouse drag and drop between window-management controls. A WH_CALLWNDPROCRET hook watches
 * WM_MOUSEACTIVATE. On a left or right button press over a control that supplies a drag source,
 * BeginDrag captures the mouse and installs this object as an application message filter.
 * PreFilterMessage then turns mouse moves into OnDragging, which waits for the system drag
 * threshold and afterwards asks the drop targets under the cursor for a presentation. Button up,
 * Escape or WM_CANCELMODE lead to EndDrag, which drops or aborts and undoes the state BeginDrag
 * set; the hook lives until Term.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  // Cursor + Presentation + DragDropFrame
  internal class DragHandler : IMessageFilter {
    /// <summary>
    /// Source supplied by the pressed control's provider; set by BeginDrag and cleared by EndDrag.
    /// </summary>
    IDragDropObject     myDragDropObject;
    WindowsHook         myWindowsHook;
    MouseButtons        myMouseButtons;
    Cursor              myCursor;

    /// <summary>
    /// False from BeginDrag until the pointer passes the drag threshold; only after that are
    /// targets queried and OnBeginDrag/OnEndDrag raised on the window manager.
    /// </summary>
    bool                myIsDragging;
    int                 myDragX;
    int                 myDragY;
    /// <summary>
    /// Screen point where the current frame was drawn, so the Presentation setter can erase it
    /// there; before the threshold is passed it is the press point.
    /// </summary>
    Point               myPrevPoint;

    DragDropPresentation myPresentation;
    IDropTarget         myDropTarget;
    /// <summary>
    /// Control holding mouse capture; a non-null value is what makes PreFilterMessage act on
    /// messages.
    /// </summary>
    Control             myControl;

    unsafe bool OnWndProcRet(object sender, HookEventArgs e) {
      const int WM_MOUSEACTIVATE = 0x21;

      CWPRETSTRUCT* pst = (CWPRETSTRUCT*) e.lParam;
      int message = pst->message;
      int lParam = pst->lParam;
      IntPtr hwnd = pst->hwnd;

      if( message == WM_MOUSEACTIVATE ) {
        Control control = Control.FromHandle( hwnd );
        // A mouse message other than left or right button down leaves this at zero, and no drag
        // is offered to the control.
        MouseButtons mouseButtons	= 0;
        // For WM_MOUSEACTIVATE the high word of lParam holds the mouse message that caused the
        // activation, so a button press can start a drag without subclassing the pressed control.
        switch( lParam >> 16 ) {
          case Win32Declarations.WM_LBUTTONDOWN:
            mouseButtons	= MouseButtons.Left;
            break;
          case Win32Declarations.WM_RBUTTONDOWN:
            mouseButtons	= MouseButtons.Right;
            break;
        }
        if( mouseButtons != 0 ) {
          BeginDrag( control, mouseButtons );
        }
      }
      return true;
    }

    public DragHandler() {
      myWindowsHook = new WindowsHook( JetBrains.MelbeTra.UI.Hooks.HookType.WH_CALLWNDPROCRET, new WindowsHook.HookEventHandler( OnWndProcRet ) );
    }

    public void Term() {
        myWindowsHook.Release();
    }

    public DragDropPresentation Presentation {
      get {
        return myPresentation;
      }
      set {
        // Erase the old frame at the point it was drawn before switching, otherwise it stays on
        // screen.
        if( myPresentation != null && myPresentation.DragDropFrame != null ) {
          myPresentation.DragDropFrame.Clear( myPrevPoint );
        }

        myPresentation = value;
        myPrevPoint = Control.MousePosition;

        if( myPresentation != null ) {
          Cursor.Current	= myPresentation.Cursor;
          if( myPresentation.DragDropFrame != null ) {
            myPresentation.DragDropFrame.Draw(myPrevPoint);
          }
        } else if( myIsDragging ) {
          Cursor.Current	= Cursors.No;
        }
      }
    }

    void OnDragging() {
      IDropTarget target = null;

      Point pt = Control.MousePosition;
      if( !myIsDragging ) {
        // Example: with a drag metric of 4, moving 4 pixels along either axis from the press point
        // starts the drag, while smaller moves return without touching any target.
        if( Math.Abs( pt.X - myPrevPoint.X ) >= myDragX || 
            Math.Abs( pt.Y - myPrevPoint.Y ) >= myDragY ) {
          myIsDragging	= true;
          WindowManagerImpl.Instance.OnBeginDrag();
        }
        else {
          return;
        }
      }

      POINTAPI pointapi = new POINTAPI( pt );
      Keys keys = Control.ModifierKeys;

      // Walk from the window under the cursor up through its parents; the first IDropTarget that
      // returns a presentation wins, so inner targets take precedence over the controls that
      // contain them.
      for( Control control = Control.FromHandle( Win32Declarations.WindowFromPoint( pointapi ) );
             control != null; control = Control.FromChildHandle( Win32Declarations.GetParent( control.Handle ) ) ) {
        target = control as IDropTarget;
        if( target != null ) {
          DragDropPresentation presentation = target.GetDropPresentation( 
                                                control.PointToClient( pt ),
                                                keys,
                                                myDragDropObject );
          if( presentation != null ) {
            Presentation = presentation;
            break;
          }
        }
      }

      // target is null here when no control lies under the cursor or the last control visited is
      // not a drop target; the drag object then supplies a floating presentation.
      if( target == null ) {
        Presentation = myDragDropObject.GetFloatingDropPresentation( pt, keys );
      }

      myDropTarget = target;
    }

    void EndDrag(bool bAbort) {

      if( myIsDragging ) {
        myIsDragging		= false;

        Point pt = Control.MousePosition;
        Keys keys = Control.ModifierKeys;
        // Captured before the presentation is cleared, because a drop is delivered only if
        // something was being shown.
        bool bHasPresent = Presentation != null;

        Presentation = null;

        if( !bAbort ) {
          if( bHasPresent ) {
            if( myDropTarget != null ) {
              // The target came from the control walk in OnDragging, so the cast to Control holds
              // and the drop point is converted to that control's client coordinates.
              myDropTarget.DropItem( ((Control)myDropTarget).PointToClient( pt ), keys, myDragDropObject );
            }
            else {
              myDragDropObject.DropItemFloating( pt, keys );
            }
          }
        }
        WindowManagerImpl.Instance.OnEndDrag();
      }

      // This cleanup runs on every call, including an abort before the threshold was passed;
      // callers only reach EndDrag while myControl is set.
      myMouseButtons		= 0;
      myDragDropObject	= null;
      myControl.Capture	= false;
      myControl			= null;
      Application.RemoveMessageFilter( this );
      Cursor.Current		= myCursor;
      myCursor			= null;
    }

    void BeginDrag( Control control, MouseButtons buttons ) {
      IDragDropObjectProvider provider1 = control as IDragDropObjectProvider;
      IDragDropObject dragDropObject = provider1 == null ? null : provider1.GetDropSource( control.PointToClient( Control.MousePosition ), buttons );
      if( dragDropObject == null )
        return;

      // A new press while a drag is pending aborts the old one first, so its capture, filter and
      // saved cursor are not left behind.
      if( myControl != null ) {
        EndDrag( true );
      }

      myCursor        = Cursor.Current;
      myDragDropObject= dragDropObject;
      myMouseButtons  = buttons;
      control.Capture = true;
      myDragX         = Win32Declarations.GetSystemMetrics( Win32Declarations.SM_CXDRAG );
      myDragY         = Win32Declarations.GetSystemMetrics( Win32Declarations.SM_CYDRAG );
      myPrevPoint     = Control.MousePosition;
      myIsDragging    = false;
      myControl       = control;

      // Registered last, so PreFilterMessage only sees messages once all drag state is set.
      Application.AddMessageFilter( this );
    }

    public bool PreFilterMessage( ref Message m ) {
      const int WM_CANCELMODE = 0x1F;
      const int WM_MOUSEMOVE = 0x200;
      const int WM_LBUTTONUP = 0x202;
      const int WM_RBUTTONUP = 0x205;

      // Returning true swallows the message: mouse moves and every key press stay away from
      // controls during a drag, with Escape also aborting it, while button releases pass on after
      // ending the drag.
      if( myControl != null ) {
        switch( m.Msg ) {
          case WM_CANCELMODE:
            EndDrag( true );
            return true;

          case Win32Declarations.WM_KEYDOWN:
            if( (int) m.WParam == Win32Declarations.VK_ESCAPE ) {
              EndDrag( true );
            }
            return true;

          case WM_MOUSEMOVE:
            OnDragging();
            return true;

          case WM_LBUTTONUP:
            // Only the button that started the drag ends it; releasing the other button is passed
            // on unchanged.
            if( myMouseButtons == MouseButtons.Left ) {
              EndDrag( false );
            }
            return false;

          case WM_RBUTTONUP:
            if( myMouseButtons == MouseButtons.Right ) {
              EndDrag( false );
            }
            return false;
        }
      }

      return false;
    }
  }
}
