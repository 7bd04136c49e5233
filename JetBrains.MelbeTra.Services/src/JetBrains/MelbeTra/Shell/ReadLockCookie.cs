using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// A cookie implementing the RAII (Resource Acquisition Is Initialization)
  /// idiom -- acquires resource on construction, releases in on Dispose.
  /// </summary>
  public struct ReadLockCookie : IDisposable
  {
    /// <summary>
    /// Takes the read lock at creation; dispose exactly once, usually through using, to release it.
    /// </summary>
    public static ReadLockCookie Create()
    {
      ReadLockCookie cookie = new ReadLockCookie();
      return cookie.Init();
    }

    private ReadLockCookie Init()
    {
      Shell.Instance.AcquireReadLock();
      return this;
    }

    public void Dispose()
    {
      Shell.Instance.ReleaseReadLock();
    }
  }
}
