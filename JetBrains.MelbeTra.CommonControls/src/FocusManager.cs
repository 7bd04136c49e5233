using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// Knows which control of this process has the keyboard focus and tells its listeners when that
  /// changes (seen each time the message loop has handled its input); can hold the focus where it
  /// is while controls are moved about; and tells when a menu loop starts and ends.
  /// </summary>
  public class FocusManager : IMessageFilter
  {
    private const int WM_ENTERMENULOOP = 0x0211;
    private const int WM_EXITMENULOOP = 0x0212;

    public delegate void FocusChangedHandler(IntPtr hWnd, bool HasFocus);

    private static FocusManager ourInstance;

    private readonly List<FocusChangedHandler> myListeners = new List<FocusChangedHandler>();
    private IntPtr myFocus = IntPtr.Zero;
    private int myLockCount;
    private IntPtr myLockedFocus;

    public event EventHandler MenuLoopEntered;
    public event EventHandler MenuLoopExited;

    public static FocusManager Instance
    {
      get
      {
        if (ourInstance == null)
          ourInstance = new FocusManager();
        return ourInstance;
      }
    }

    private FocusManager()
    {
      Application.Idle += OnIdle;
      Application.AddMessageFilter(this);
    }

    /// <summary>
    /// The control with the keyboard focus, or null.
    /// </summary>
    public Control GetFocus()
    {
      return Control.FromHandle(Win32Declarations.GetFocus());
    }

    public void AddListener(FocusChangedHandler handler)
    {
      myListeners.Add(handler);
    }

    public void RemoveListener(FocusChangedHandler handler)
    {
      myListeners.Remove(handler);
    }

    /// <summary>
    /// Keeps the focus where it is now until the matching ReleaseFocus, which gives it back there.
    /// </summary>
    public void LockFocus()
    {
      if (myLockCount++ == 0)
        myLockedFocus = Win32Declarations.GetFocus();
    }

    public void ReleaseFocus()
    {
      if (--myLockCount == 0 && myLockedFocus != IntPtr.Zero && Win32Declarations.GetFocus() != myLockedFocus)
        Win32Declarations.SetFocus(myLockedFocus);
    }

    private void OnIdle(object sender, EventArgs e)
    {
      IntPtr focus = Win32Declarations.GetFocus();
      if (focus == myFocus || myLockCount > 0)
        return;
      IntPtr lost = myFocus;
      myFocus = focus;
      foreach (FocusChangedHandler listener in myListeners.ToArray())
      {
        if (lost != IntPtr.Zero)
          listener(lost, false);
        if (focus != IntPtr.Zero)
          listener(focus, true);
      }
    }

    public bool PreFilterMessage(ref Message m)
    {
      if (m.Msg == WM_ENTERMENULOOP && MenuLoopEntered != null)
        MenuLoopEntered(this, EventArgs.Empty);
      else if (m.Msg == WM_EXITMENULOOP && MenuLoopExited != null)
        MenuLoopExited(this, EventArgs.Empty);
      return false;
    }
  }
}
