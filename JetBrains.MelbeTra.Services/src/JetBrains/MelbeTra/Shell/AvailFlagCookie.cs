using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// A cookie implementing the RAII (Resource Acquisition Is Initialization)
  /// idiom -- acquires resource on construction, releases in on Dispose.
  /// </summary>
  public class AvailFlagCookie : IDisposable
  {
    /// <summary>
    /// Acquires in the constructor, so wrap in a using block to make the flag available again on
    /// exit.
    /// </summary>
    public AvailFlagCookie(AvailFlag availLock)
    {
      myAvailFlag = availLock;
      myAvailFlag.Acquire();
    }

    public void Dispose()
    {
      myAvailFlag.Release();
    }

    private AvailFlag myAvailFlag;
  }
}
