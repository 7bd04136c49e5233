/*
 * Wraps a Win32 named auto-reset event, so code using the same name shares one event, while
 * waiting is inherited from WaitHandle.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util
{
  public class NamedAutoResetEvent : WaitHandle
  {
    [DllImport("kernel32.dll")]
    private static extern IntPtr CreateEvent(IntPtr lpEventAttributes,
      bool bManualReset, bool bInitialState, string lpName);

    [DllImport("kernel32.dll")]
    private static extern bool SetEvent(IntPtr hEvent);

    [DllImport("kernel32.dll")]
    private static extern bool ResetEvent(IntPtr hEvent);
    public NamedAutoResetEvent(string name, bool initialState)
    {
      // The false argument makes the event auto-reset; a failed creation returns a zero handle,
      // which is turned into an exception.
      IntPtr handle = CreateEvent(IntPtr.Zero, false, initialState, name);
      if (handle == IntPtr.Zero)
      {
        throw new ApplicationException(
          string.Format("Failed to create a named event with name '{0}'", name));
      }
      base.Handle = handle;
    }

    public void Set()
    {
      SetEvent(base.Handle);
    }

    public void Reset()
    {
      ResetEvent(base.Handle);
    }
  }
}
