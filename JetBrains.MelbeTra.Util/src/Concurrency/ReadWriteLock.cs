/*
 * Declares a lock with separate read and write Sync handles.
 */
namespace JetBrains.MelbeTra.Util.Concurrency
{
  public interface ReadWriteLock
  {
    Sync ReadLock { get; }
    Sync WriteLock { get; }
  }
  public interface Sync
  {
    void Acquire();
    void Release();
  }
}
