using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// Counts outstanding acquisitions, and the flag is available only at zero. Each member locks the
  /// instance, so calls from different threads are serialized.
  /// </summary>
  public class AvailFlag
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Acquire()
    {
      Logger.Assert(myUnavailableCount >= 0, "Unbalanced AvailFlag.Acquire/Release calls");
      myUnavailableCount ++;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Release()
    {
      // Asserting after the decrement catches a Release that has no matching Acquire.
      myUnavailableCount --;
      Logger.Assert(myUnavailableCount >= 0, "Unbalanced AvailFlag.Acquire/Release calls");
    }
    
    public bool IsAvailable
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      get
      {
        return myUnavailableCount == 0;
      }
    }
    
    private int myUnavailableCount = 0;
  }
}
