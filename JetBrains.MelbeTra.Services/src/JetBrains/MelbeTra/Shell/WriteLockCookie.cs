using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// A cookie implementing the RAII (Resource Acquisition Is Initialization)
  /// idiom -- acquires resource on construction, releases in on Dispose.
  /// </summary>
  public struct WriteLockCookie : IDisposable
  {
    public static WriteLockCookie Create()
    {
      WriteLockCookie cookie = new WriteLockCookie();
      return cookie.Init(true);
    }

    /// <summary>
    /// With takelock false the cookie neither acquires nor releases, so callers can share one using
    /// block whether or not they need the lock.
    /// </summary>
    public static WriteLockCookie Create(bool takelock)
    {
      WriteLockCookie cookie = new WriteLockCookie();
      return cookie.Init(takelock);
    }

    /// <summary>
    /// myTakeLock is set before the copy is returned, so Dispose releases only what Init acquired.
    /// </summary>
    private WriteLockCookie Init(bool takelock)
    {
      myTakeLock = takelock;
      if (myTakeLock)
      {
        Shell.Instance.AcquireWriteLock();
      }
      return this;
    }

    public void Dispose()
    {
      if (myTakeLock)
      {
        Shell.Instance.ReleaseWriteLock();
      }
    }

    private bool myTakeLock;
  }
}
