/*
 * Disposable structs that take the Shell's read or write lock in Create and release it in Dispose,
 * to bracket a using block as TaskHelper.Run does. When Shell.Instance is null at either point,
 * that step does nothing.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;

  public struct ReadLockCookie: IDisposable
  {
    private ReadLockCookie Init()
    {
      Shell instance = Shell.Instance;
      if (instance != null)
        instance.AcquireReadLock();
      return this;
    }

    /// <summary>
    /// Releases without checking that a lock was taken, so it pairs only with a cookie obtained
    /// from Create.
    /// </summary>
    public void Dispose()
    {
      Shell instance = Shell.Instance;
      if (instance != null)
        instance.ReleaseReadLock();
    }

    public static ReadLockCookie Create()
    {
      ReadLockCookie readLockCookie = new ReadLockCookie();
      return readLockCookie.Init();
    }
  }

  public struct WriteLockCookie: IDisposable
  {
    private bool myTakeLock;

    /// <summary>
    /// Returning this hands back a copy of the struct that carries myTakeLock, which Dispose reads
    /// to decide whether to release.
    /// </summary>
    private WriteLockCookie Init(bool takeLock)
    {
      myTakeLock = takeLock;
      if (myTakeLock)
      {
        Shell instance = Shell.Instance;
        if (instance != null)
          instance.AcquireWriteLock();
      }
      return this;
    }

    public void Dispose()
    {
      if (myTakeLock)
      {
        Shell instance = Shell.Instance;
        if (instance != null)
          instance.ReleaseWriteLock();
      }
    }

    public static WriteLockCookie Create()
    {
      WriteLockCookie writeLockCookie = new WriteLockCookie();
      return writeLockCookie.Init(true);
    }

    /// <summary>
    /// Create(false) yields a cookie whose creation and Dispose both do nothing.
    /// </summary>
    public static WriteLockCookie Create(bool takeLock)
    {
      WriteLockCookie writeLockCookie = new WriteLockCookie();
      return writeLockCookie.Init(takeLock);
    }
  }
}
