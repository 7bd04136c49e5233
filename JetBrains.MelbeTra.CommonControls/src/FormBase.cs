/*
 * Keeps a top-most form in step with the shell's main window. A listener on that window reports
 * activation changes. The form then moves far away to the bottom of the z-order when the main
 * window deactivates, and returns to its saved place when it activates. myPrevPos carries the
 * location between those two events. Dispose unhooks and disposes the listener.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;
namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// This form class synchronizes its "top-most" behavior
  /// with the VS main window.
  /// </summary>
  public class FormBase : System.Windows.Forms.Form
  {
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOACTIVATE = 0x0010;
    private static readonly IntPtr HWND_TOP = new IntPtr(0);
    private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

    private WindowListener myMainWindowListener;
    
    public FormBase()
    {
      TopMost = true;
      
      UIApplicationShell shell = UIApplicationShell.Instance;
      if (shell == null)
        return;
      
      IWin32Window window = shell.MainWindow;
      if (ReferenceEquals(window, null))
        return;
      
      try
      {
        // If attaching fails, the error is logged and the form stays a plain top-most window that
        // never reacts to the main window.
        myMainWindowListener = new WindowListener(window);
        myMainWindowListener.ActiveChanged += OnMainWindowActiveChanged;
      }
      catch (Exception e)
      {
        Logger.LogMessage("Failed to attach listerner");
        Logger.LogExceptionSilently(e);
      }
    }
    
    private Point myPrevPos = Point.Empty;
    
    private void OnMainWindowActiveChanged(bool activated)
    {
      if (activated)
      {
        if (TopMost)
        {
          // -- return last known position after we regain focus
          if (myPrevPos != Point.Empty && myPrevPos != Location)
            Win32Declarations.SetWindowPos(Handle, HWND_TOP, myPrevPos.X, myPrevPos.Y, 0, 0, SWP_NOSIZE);
        
          if (!ContainsFocus)
            ControlUtil.FocusChildControl(this, true); 

          // Clearing the saved position means a repeated activation with no deactivation between
          // does not move the form again.
          myPrevPos = Point.Empty;
          OnMainWindowActivated();
        }
        else
        {
          // A form that is not top-most is placed just below the main window in z-order, at its
          // saved or current location, without being activated.
          Point pos = myPrevPos.IsEmpty ? Location : myPrevPos;
          Win32Declarations.SetWindowPos(
            Handle,
            UIApplicationShell.Instance.MainWindow.Handle,
            pos.X,
            pos.Y,
            0,
            0,
            SWP_NOSIZE | SWP_NOACTIVATE);
        }
      }
      else
      {
        // The location is saved first, so the move to 10000,10000 can be undone on the next
        // activation.
        myPrevPos = Location;
        Win32Declarations.SetWindowPos(Handle, HWND_BOTTOM, 10000, 10000, 0, 0,
          SWP_NOSIZE | SWP_NOACTIVATE);
      }
    }
    
    protected virtual void OnMainWindowActivated()
    {
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && myMainWindowListener != null)
      {
        myMainWindowListener.ActiveChanged -= OnMainWindowActiveChanged;
        myMainWindowListener.Dispose();
        myMainWindowListener = null;
      }
      base.Dispose(disposing);
    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams createParams = base.CreateParams;
        // When a shell instance exists, its main window's handle becomes the parent of the created
        // window.
        createParams.Style |= unchecked((int)0x80000000);
        if (UIApplicationShell.Instance != null)
          createParams.Parent = UIApplicationShell.Instance.MainWindow.Handle;
        return createParams;
      }
    }
  }
}
