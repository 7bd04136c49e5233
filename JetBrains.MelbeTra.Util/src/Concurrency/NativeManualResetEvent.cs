using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace JetBrains.MelbeTra.Util.Concurrency
{
  /// <summary>
  /// Manual reset event shared across all processes. See <see cref="http://msdn.microsoft.com/en-US/library/ms682396(v=VS.85).aspx">Event Object</see>.
  /// </summary>
  public class NativeManualResetEvent : IDisposable
  {
    /// <summary>
    /// Passing -1 to the wait means wait indefinitely.
    /// </summary>
    private const uint INFINITE = unchecked((uint) -1);
    private const uint STATUS_ABANDONED_WAIT_0 = 0x00000080;
    private const uint STATUS_WAIT_0 = 0x00000000;
    private const uint WAIT_OBJECT_0 = 0;
    private const uint WAIT_ABANDONED = 0x00000080;
    private const uint WAIT_TIMEOUT = 0x00000102;
    private const uint WAIT_FAILED = 0xffffffff;

    [DllImport("kernel32.dll")]
    private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

    [DllImport("kernel32.dll")]
    private static extern bool SetEvent(IntPtr hEvent);

    [DllImport("kernel32.dll")]
    private static extern bool ResetEvent(IntPtr hEvent);

    [DllImport("kernel32.dll")]
    private static extern uint WaitForSingleObject(IntPtr hEvent, int timeout);

    [DllImport("kernel32.dll")]
    private static extern uint CloseHandle(IntPtr hEvent);

    private readonly string myName;
    private IntPtr myNativeHandle = IntPtr.Zero;
    // The named event itself: EventWaitHandle does what the kernel32 calls did, on Mono too.
    private readonly EventWaitHandle myEvent;

    public NativeManualResetEvent(bool initialState, string name)
    {
      myName = name;
      // Manual reset: once set, the event stays signaled until Reset, releasing every waiter.
      myEvent = new EventWaitHandle(initialState, EventResetMode.ManualReset, myName);
      myNativeHandle = myEvent.SafeWaitHandle.DangerousGetHandle();
      if (myNativeHandle == IntPtr.Zero)
      {
        throw new ApplicationException("Failed to create an event");
      }
    }

    /// <summary>
    /// The handle is not cleared, so calling any method after Dispose uses a closed handle.
    /// </summary>
    public void Dispose()
    {
      myEvent.Close();
    }

    /// <summary>
    /// Sets the manual reset event into signaled state.
    /// </summary>
    public void Set()
    {
      if (!myEvent.Set())
      {
        throw new ApplicationException("SetEvent failed");
      }
    }

    public void Reset()
    {
      if (!myEvent.Reset())
      {
        throw new ApplicationException("ResetEvent failed");
      }
    }

    /// <summary>
    /// Checks whether the manual reset event is in signaled state.
    /// </summary>
    /// <returns>Whether the event is set.</returns>
    public bool IsSet()
    {
      uint result = myEvent.WaitOne(0) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
      // A zero timeout only polls. Anything other than a timeout, including failure, counts as
      // set.
      return result != WAIT_TIMEOUT;
    }

    /// <summary>
    /// Waits for the event to be in signaled state.
    /// </summary>
    /// <param name="timeout">Maximum allowed wait time in milliseconds.</param>
    /// <returns>true if the event is set; false if timeout expired.</returns>
    public bool WaitOne(int timeout)
    {
      uint result = myEvent.WaitOne(timeout) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
      // A timeout gives false and failure throws. An abandoned result is treated as set.
      if (result == WAIT_TIMEOUT)
      {
        return false;
      }
      if (result == WAIT_FAILED)
      {
        throw new ApplicationException("WaitForSingleObject failed");
      }
      return true;
    }

    /// <summary>
    /// Waits for the event to be in signaled state.
    /// </summary>
    public void WaitOne()
    {
      WaitOne(-1);
    }
  }
}
