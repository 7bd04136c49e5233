/*
 * Starts a shell for tests on a single thread. Logging is set up first, with a listener that
 * rethrows each logged exception so the test fails on it. Components are then initialised once,
 * just before the first assembly load.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.Utils.TestUtils
{
  /// <summary>
  /// The shell of the profiler's tests: a UI application's shell, as the profiler's own is, started as the engine's
  /// test shell is (no StartShell, which holds the licence check); a test shell on one thread, with no main window.
  /// </summary>
  public class ProfilerTestShell : UIApplicationShell
  {
    private readonly ILogEventListener myLogEventsListener = new TestLogEventsListener();
    private bool myComponentsJoined;

    public ProfilerTestShell(string[] args)
      : base(args, new ApplicationDescriptor(typeof (ShellBase).Assembly, null))
    {
      Descriptor.ProductName = "dotTrace";
    }

    public override void Startup()
    {
      // The listener is attached before any assembly loads, so exceptions logged while components
      // load already reach the test.
      Logger.Init();
      Logger.AppendListener(myLogEventsListener);
      LoadAssemblies(typeof (ShellBase).Assembly);
      base.Startup();
    }

    public override void LoadAssemblies(params Assembly[] assemblies)
    {
      // The flag makes InitializeComponents run once, before the first load, whether Startup or
      // another caller loads assemblies first.
      if (!myComponentsJoined)
      {
        myComponentsJoined = true;
        InitializeComponents();
      }
      base.LoadAssemblies(assemblies);
    }

    public override IWin32Window MainWindow
    {
      get { return null; }
    }

    public override bool IsTestShell
    {
      get { return true; }
    }

    public override bool IsInAutomationMode
    {
      get { return false; }
    }

    #region Locks: one thread, as the engine's test shell has them

    /// <summary>
    /// Every lock call does nothing and both access checks pass, so code that asserts access runs
    /// unchanged on the test thread.
    /// </summary>
    public override void AcquireReadLock() {}
    public override void AcquireWriteLock() {}
    public override void ReleaseReadLock() {}
    public override void ReleaseWriteLock() {}
    public override bool IsReadAccessAllowed { get { return true; } }
    public override bool IsWriteAccessAllowed { get { return true; } }
    public override void AssertReadAccessAllowed() {}
    public override void AssertWriteAccessAllowed() {}
    public override void GrantWriteAccess(Thread thread) {}
    public override void RevokeWriteAccess(Thread thread) {}

    #endregion

    private class TestLogEventsListener : ILogEventListener
    {
      public void OnException(Exception e)
      {
        // Turns a logged exception into a thrown one on the thread that logged it, so it reaches
        // the running test; errors and messages are dropped.
        throw e;
      }

      public void OnError(string error) {}
      public void OnMessage(string message) {}
    }
  }
}
