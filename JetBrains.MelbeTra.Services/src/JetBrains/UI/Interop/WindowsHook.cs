using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI.Hooks;

namespace JetBrains.UI.Interop
{
  /// <summary>
  /// The arguments a hook's handler gets: for a mouse hook, wParam is the mouse message and lParam
  /// points to a MOUSEHOOKSTRUCT (the point on the screen and the window).
  /// </summary>
  public class HookEventArgs : JetBrains.MelbeTra.UI.Hooks.HookEventArgs
  {
  }

  /// <summary>
  /// A hook on the input of this thread's windows, installed while the object lives. Windows Forms
  /// hands every message of the thread's loop to its message filters first, so the hook is one:
  /// a WH_MOUSE hook sees the mouse messages; a WH_CALLWNDPROCRET hook sees each message the loop
  /// hands to a window (lParam points to a CWPRETSTRUCT), a mouse button press after the
  /// WM_MOUSEACTIVATE that the system sends the window under the mouse first; it never takes them
  /// away.
  /// </summary>
  public class WindowsHook : IDisposable
  {
    public delegate bool HookEventHandler(object sender, HookEventArgs e);

    private readonly Filter myFilter;

    public WindowsHook(HookType hookType, HookEventHandler handler)
    {
      myFilter = new Filter(this, hookType, handler);
      Application.AddMessageFilter(myFilter);
    }

    public void Dispose()
    {
      Application.RemoveMessageFilter(myFilter);
    }

    public void Release()
    {
      Dispose();
    }

    private class Filter : IMessageFilter
    {
      private readonly WindowsHook myHook;
      private readonly HookType myHookType;
      private readonly HookEventHandler myHandler;

      public Filter(WindowsHook hook, HookType hookType, HookEventHandler handler)
      {
        myHook = hook;
        myHookType = hookType;
        myHandler = handler;
      }

      public bool PreFilterMessage(ref Message m)
      {
        if (myHookType == HookType.WH_MOUSE && Win32Constants.WM_MOUSEFIRST <= m.Msg && m.Msg <= Win32Constants.WM_MOUSELAST)
        {
          MOUSEHOOKSTRUCT mouse = new MOUSEHOOKSTRUCT();
          mouse.pt = new POINTAPI(Control.MousePosition.X, Control.MousePosition.Y);
          mouse.hwnd = m.HWnd;
          IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (MOUSEHOOKSTRUCT)));
          try
          {
            Marshal.StructureToPtr(mouse, data, false);
            HookEventArgs e = new HookEventArgs();
            e.wParam = (IntPtr) m.Msg;
            e.lParam = data;
            myHandler(myHook, e);
          }
          finally
          {
            Marshal.FreeHGlobal(data);
          }
        }
        else if (myHookType == HookType.WH_CALLWNDPROCRET)
        {
          if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
            CallWndProcRet(WM_MOUSEACTIVATE, m.HWnd, IntPtr.Zero, (IntPtr) ((m.Msg << 16) | HTCLIENT));
          CallWndProcRet(m.Msg, m.HWnd, m.WParam, m.LParam);
        }
        return false;
      }

      private const int WM_MOUSEACTIVATE = 0x0021;
      private const int WM_LBUTTONDOWN = 0x0201;
      private const int WM_RBUTTONDOWN = 0x0204;
      private const int WM_MBUTTONDOWN = 0x0207;
      private const int HTCLIENT = 1;

      private void CallWndProcRet(int message, IntPtr hwnd, IntPtr wParam, IntPtr lParam)
      {
        CWPRETSTRUCT ret = new CWPRETSTRUCT();
        ret.message = message;
        ret.hwnd = hwnd;
        ret.wParam = (int) wParam.ToInt64();
        ret.lParam = (int) lParam.ToInt64();
        IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (CWPRETSTRUCT)));
        try
        {
          Marshal.StructureToPtr(ret, data, false);
          HookEventArgs e = new HookEventArgs();
          e.lParam = data;
          myHandler(myHook, e);
        }
        finally
        {
          Marshal.FreeHGlobal(data);
        }
      }
    }
  }
}
