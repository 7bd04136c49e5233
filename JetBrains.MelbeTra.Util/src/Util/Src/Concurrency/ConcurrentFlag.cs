namespace JetBrains.MelbeTra.Util.Util.Src.Concurrency
{
  /// <summary>
  /// Flag that can be set by some thread and waited by others.
  /// </summary>
  public class ConcurrentFlag
  {
    private bool myValue;

    public ConcurrentFlag() : this(false)
    {
    }

    public ConcurrentFlag(bool isUp)
    {
      myValue = isUp;
    }

    /// <summary>
    /// Sets the flag to up and notifies all waiting threads.
    /// </summary>
    public void Up()
    {
      lock (this)
      {
        myValue = true;
        System.Threading.Monitor.PulseAll(this);
      }
    }

    /// <summary>
    /// Waits for the flag to be up.
    /// </summary>
    public void Wait()
    {
      lock (this)
      {
        // Loop guards against waking without the flag being set.
        while (!myValue)
        {
          System.Threading.Monitor.Wait(this);
        }
      }
    }
  }
}
