/*
 * Installs a Win32 hook of a given type for the calling thread and passes each call on through
 * OnHookInvoked, which raises HookInvoked unless a subclass overrides it. Install must run on the
 * thread to be hooked, and Uninstall removes the hook installed last.
 */
using System;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using JetBrains.MelbeTra.UI.Hooks;
using IntPtr = System.IntPtr;

namespace JetBrains.MelbeTra.UI.Hooks {
  /// <summary>
  /// Implements a system local WindowsHook
  /// </summary>
  public class LocalWindowsHook {
    #region DLL imports

    // Win32: SetWindowsHookEx()
    [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
    protected static extern IntPtr SetWindowsHookEx(HookType code, HookProc func, IntPtr hInstance, int threadID);

    // Win32: UnhookWindowsHookEx()
    [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
    protected static extern int UnhookWindowsHookEx(IntPtr hhook);

    // Win32: CallNextHookEx()
    [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
    protected static extern int CallNextHookEx(
      IntPtr hhook,
      int code,
      IntPtr wParam,
      IntPtr lParam);

    #endregion

    #region EventHandler

    public delegate void HookEventHandler(object sender, HookEventArgs e);

    public event HookEventHandler HookInvoked;

    protected virtual void OnHookInvoked(HookEventArgs e) {
      if (HookInvoked != null)
        HookInvoked(this, e);
    }

    #endregion

    #region Public methods

    public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

    protected HookType m_hookType;
    protected IntPtr m_hhook = IntPtr.Zero;
    /// <summary>
    /// Holding the delegate in a field keeps it alive while native code holds a pointer to it.
    /// </summary>
    protected HookProc m_filterFunc = null;

    protected System.Collections.ArrayList myEventHandlers = new System.Collections.ArrayList();

    /// <summary>
    /// A method that will start the hook
    /// </summary>
    public void Install() {
      // A zero module handle with the current thread id installs a hook for this thread only
      // rather than a system-wide one.
      m_hhook = SetWindowsHookEx(
        m_hookType,
        m_filterFunc,
        IntPtr.Zero,
        AppDomain.GetCurrentThreadId());
    }

    public void Uninstall() {
      UnhookWindowsHookEx(m_hhook);
    }
    
    public void AddHandler(IInputEventHandler handler)
    {
      myEventHandlers.Add(handler);
    }

    public void RemoveHandler(IInputEventHandler handler)
    {
      myEventHandlers.Remove(handler);
    }
    #endregion
    #region Constructors

    public LocalWindowsHook(HookType hook)
    {
      m_hookType = hook;
      m_filterFunc = new HookProc(this.CoreHookProc);
    }

    /// <summary>
    /// With a caller-supplied procedure CoreHookProc is not used, so OnHookInvoked and the handlers
    /// receive nothing.
    /// </summary>
    public LocalWindowsHook(HookType hook, HookProc func)
    {
      m_hookType = hook;
      m_filterFunc = func;
    }

    #endregion

    #region Protected methods

    protected int CoreHookProc(int code, IntPtr wParam, IntPtr lParam) {
      // Negative codes must go straight to the next hook without processing.
      if (code < 0) {
        return CallNextHookEx(m_hhook, code, wParam, lParam);
      }

      HookEventArgs he = new HookEventArgs();
      he.HookCode = code;
      he.wParam = wParam;
      he.lParam = lParam;

      OnHookInvoked(he);

      // Every handled call is chained on too, returning the next hook's result.
      return CallNextHookEx(m_hhook, code, wParam, lParam);
    }

    #endregion
  }
}
