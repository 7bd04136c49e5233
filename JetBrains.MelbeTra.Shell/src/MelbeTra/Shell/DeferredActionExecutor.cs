/*
 * Lets code on the primary thread postpone actions: while the suspend count is above zero, Execute
 * queues each action, and the resume that brings the count back to zero runs the queue in order.
 * The cookie struct pairs one suspend with one resume for a using block, so nested blocks work.
 * Init must run first to record the thread that every call is checked against.
 */
using System;
using System.Collections;
using System.Threading;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
  public struct DeferredExecutionCookie : IDisposable
  {
    private DeferredExecutionCookie Init()
    {
      DeferredActionExecutor.Instance.SuspendExecution();
      return this;
    }

    public static DeferredExecutionCookie Create()
    {
      return new DeferredExecutionCookie().Init();
    }

    #region IDisposable Members

    public void Dispose()
    {
      DeferredActionExecutor.Instance.ResumeExecution();
    }

    #endregion
  }

  [ShellComponentImplementation(ProgramConfigurations.ALL)]
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public class DeferredActionExecutor : IShellComponent
  {
    private readonly ArrayList myDeferredActions = new ArrayList();

    private int mySuspendCount;
    private Thread myPrimaryThread;

    public static DeferredActionExecutor Instance
    {
      get { return (DeferredActionExecutor) Shell.Instance.GetComponent(typeof (DeferredActionExecutor)); }
    }

    public void SuspendExecution()
    {
      Logger.Assert(Thread.CurrentThread == myPrimaryThread);

      mySuspendCount++;
    }

    public void ResumeExecution()
    {
      Logger.Assert(Thread.CurrentThread == myPrimaryThread);

      // Only the outermost resume flushes; for example, after two suspends, the first resume
      // leaves the count at one and runs nothing.
      if (--mySuspendCount == 0)
      {
        // The queue is copied and cleared first, so the list can change while the copy runs.
        Action[] deferredActions = (Action[]) myDeferredActions.ToArray(typeof (Action));
        myDeferredActions.Clear();

        foreach (Action action in deferredActions)
        {
          try
          {
            action();
          }
          catch (Exception e)
          {
            // A failing action is logged, and the remaining actions still run.
            Logger.LogException(e);
          }
        }
      }
    }

    public void Execute(Action action)
    {
      Logger.Assert(Thread.CurrentThread == myPrimaryThread);

      if (mySuspendCount > 0)
        myDeferredActions.Add(action);
      else
      {
        using (ReadLockCookie.Create())
          action();
      }
    }

    public void Init()
    {
      myPrimaryThread = Thread.CurrentThread;
    }

    public void Dispose()
    {
    }
  }
}
