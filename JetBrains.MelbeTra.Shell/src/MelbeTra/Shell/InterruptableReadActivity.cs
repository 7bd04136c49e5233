/*
 * Runs a read-only job on a background thread and then runs its final step on the UI thread,
 * dropping the work if a write lock is requested. DoStart takes a read lock, calls Start and
 * launches the worker, then waits until the worker holds its own read lock. The worker calls Work
 * with a polling delegate, then posts FinishingProc through Invocator and waits for it to take a
 * read lock before releasing its own. FinishingProc then calls Finish. The volatile flags are
 * shared across the threads, and any interruption ends in a single OnInterrupt call on the UI
 * thread.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Concurrency;

namespace JetBrains.MelbeTra.Shell
{
  public abstract class InterruptableReadActivity
  {
    [Nullable] protected readonly CheckForInterrupt myCheckForInterrupt;

    public InterruptableReadActivity([Nullable] CheckForInterrupt checkForInterrupt)
    {
      myCheckForInterrupt = checkForInterrupt;
      myIsInterrupted = false;
      myWriteLockRequested = false;
    }

    /// <summary>
    /// Lives only while DoStart waits. It is created, disposed and set back to null around the
    /// worker's start.
    /// </summary>
    protected volatile NativeManualResetEvent myWorkerThreadAcquiredReadLockEvent;
    private volatile NativeManualResetEvent myFinishingProcAcquiredReadLockEvent;
    private volatile bool myIsInterrupted;
    private volatile bool myWriteLockRequested;
    /// <summary>
    /// Not volatile because it is read and written only inside the delegate that OnInterruptImpl
    /// posts through Invocator, which runs on the hidden form's thread.
    /// </summary>
    private bool myOnInterruptCalled;

    protected virtual void EndWorkerThread()
    {
    }

    protected virtual void OnInterrupt()
    {
    }

    protected void WorkerThreadProc()
    {
      try
      {
        myIsInterrupted = false;
        // Any write lock request from this point on sets the interrupt flags. The finally block
        // removes the handler on every exit path.
        Shell.Instance.BeforeAcquiringWriteLock += Interrupt;
        using (ReadLockCookie.Create())
        {
          // Lets DoStart go on and release its read lock once this thread holds one.
          myWorkerThreadAcquiredReadLockEvent.Set();
          try
          {
            DoWork();
          }
          catch (ProcessCancelledException)
          {
            myIsInterrupted = true;
          }

          if (myIsInterrupted)
          {
            OnInterruptImpl();
            return;
          }

          // The worker keeps its read lock until FinishingProc holds its own, so a read lock is
          // held without a gap from Work to Finish.
          NativeManualResetEvent finishEvent =
            new NativeManualResetEvent(false, "FinishingProcAcquiredReadLockEvent");
          try
          {
            myFinishingProcAcquiredReadLockEvent = finishEvent;

            try
            {
              Invocator.Invoke(FinishingProc);
              // Polls every 10 ms so that an interruption during the wait for the UI thread is
              // noticed quickly.
              while (!myFinishingProcAcquiredReadLockEvent.WaitOne(10))
              {
                if (myIsInterrupted)
                {
                  OnInterruptImpl();
                  return;
                }
              }
            }
            finally
            {
              // Cleared before the event is disposed, so a FinishingProc that runs later finds
              // null and skips Set.
              myFinishingProcAcquiredReadLockEvent = null;
            }
          }
          finally
          {
            if (finishEvent != null)
              finishEvent.Dispose();
          }
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
      finally
      {
        Shell.Instance.BeforeAcquiringWriteLock -= Interrupt;
        // Runs on every exit, including interrupted returns and logged exceptions.
        EndWorkerThread();
      }
    }

    private void Interrupt()
    {
      myIsInterrupted = true;
      myWriteLockRequested = true;
    }

    private void FinishingProc()
    {
      try
      {
        using (ReadLockCookie.Create())
        {
          if (myIsInterrupted)
          {
            OnInterruptImpl();
            return;
          }

          // Copied to a local because the worker may clear the field at any moment.
          NativeManualResetEvent mre = myFinishingProcAcquiredReadLockEvent;
          if (mre != null)
            mre.Set();

          // Checked again because an interrupt can arrive between the first check and Set, and
          // after Set the worker has stopped polling.
          if (myIsInterrupted)
          {
            OnInterruptImpl();
            return;
          }

          Finish();
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void OnInterruptImpl()
    {
      // Posting to the UI thread and checking the flag there makes OnInterrupt run at most once,
      // even when several paths report the same interruption.
      Invocator.Invoke(delegate
        {
          if (myOnInterruptCalled)
            return;

          myOnInterruptCalled = true;
          OnInterrupt();
        });
    }

    private void DoWork()
    {
      Shell.Instance.AssertReadAccessAllowed();
      // Returns the latched flag. When a callback was given, a pending write request or a true
      // callback result also sets the flag for good.
      CheckForInterrupt check = delegate
        {
          if (myCheckForInterrupt != null)
            myIsInterrupted = myIsInterrupted || myWriteLockRequested || myCheckForInterrupt();
          return myIsInterrupted;
        };

      try
      {
        Work(check);
      }
      catch (ProcessCancelledException)
      {
        myIsInterrupted = true;
      }
    }

    protected abstract void Start();

    protected abstract void Work([NotNull] CheckForInterrupt d);

    protected abstract void Finish();

    [NotNull]
    protected abstract string ThreadName { get; }

    public void DoStart()
    {
      using (ReadLockCookie.Create())
      {
        Start();

        using (myWorkerThreadAcquiredReadLockEvent = new NativeManualResetEvent(false, "WorkerThreadAcquiredReadLockEvent"))
        {
          Thread workerThread = new Thread(WorkerThreadProc);
          workerThread.Name = ThreadName;
          workerThread.IsBackground = true;
          workerThread.Start();

          // Blocks until the worker has its read lock, so the read access passes from this thread
          // to the worker without a gap.
          myWorkerThreadAcquiredReadLockEvent.WaitOne();
        }
        myWorkerThreadAcquiredReadLockEvent = null;
      }
    }
  }
}
