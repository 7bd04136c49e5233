namespace JetBrains.MelbeTra.Shell
{
  using System.Collections;
  using System.Threading;

  using JetBrains.MelbeTra.Util;

  /// <summary>
  /// The shell of a product that runs by itself, with no host (ProgramConfigurations.STANDALONE),
  /// as a command-line tool: it starts as it is made (UIApplicationShell.StartShell, the licence
  /// check included) and does its work on the thread that made it.
  /// </summary>
  public abstract class StandaloneApplicationShell : UIApplicationShell
  {
    /// <summary>
    /// One lock for reading and writing, which the thread that holds it may take again: the
    /// program writes the trees it reads.
    /// </summary>
    private readonly object myLock = new object();
    private readonly Hashtable myWriteAccessThreads = Hashtable.Synchronized(new Hashtable());

    protected StandaloneApplicationShell(string[] args, ApplicationDescriptor descriptor)
      : base(args, descriptor)
    {
      StartShell();
    }

    public override bool IsTestShell
    {
      get { return false; }
    }

    public override bool IsInAutomationMode
    {
      get { return false; }
    }

    public override void GrantWriteAccess(Thread thread)
    {
      myWriteAccessThreads[thread] = thread;
    }

    public override void RevokeWriteAccess(Thread thread)
    {
      myWriteAccessThreads.Remove(thread);
    }

    public override void AcquireReadLock()
    {
      Monitor.Enter(myLock);
    }

    public override void AcquireWriteLock()
    {
      Monitor.Enter(myLock);
    }

    public override void ReleaseReadLock()
    {
      Monitor.Exit(myLock);
    }

    public override void ReleaseWriteLock()
    {
      Monitor.Exit(myLock);
    }

    public override bool IsReadAccessAllowed
    {
      get { return IsWriteAccessAllowed; }
    }

    public override bool IsWriteAccessAllowed
    {
      get { return Monitor.IsEntered(myLock) || myWriteAccessThreads.ContainsKey(Thread.CurrentThread); }
    }

    public override void AssertReadAccessAllowed()
    {
      Logger.Assert(IsReadAccessAllowed, "Read access is not allowed");
    }

    public override void AssertWriteAccessAllowed()
    {
      Logger.Assert(IsWriteAccessAllowed, "Write access is not allowed");
    }
  }
}
