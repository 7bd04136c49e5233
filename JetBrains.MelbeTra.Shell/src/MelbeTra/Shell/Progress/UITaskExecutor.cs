/*
 * Runs a TaskWithProgress delegate while the calling thread pumps Win32 messages itself, then
 * returns the task's result and whether it was canceled. In synchronous mode the task is posted to
 * the owner form and runs inside that pump. Otherwise an AsyncTaskHelper starts a worker thread
 * that waits on myInMessageLoopEvent until a pump is running. Progress calls on the shared
 * MyProgressIndicator are marshaled to the owner form's thread and re-raised as events.
 * TaskHelper.Run always ends with Stop, which clears myNeedDoEvents so the pump exits and
 * ExecuteTask can return. With the initial timeout enabled, input is swallowed until the timer
 * first ticks; after that, unless a synchronous task is already inside a pump, a nested pump that
 * dispatches every message runs.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.Shell.Progress
{
  using Logger=Util.Logger;

  public class UITaskExecutor: ITaskExecutor, IDisposable
  {
    public delegate void CurrentItemTextChangedHandler(string currentItemText);
    public delegate void WorkDoneHandler(int percentsOfWorkDone);
    public delegate void StartHandler(int totalUnits);
    public delegate void StopHandler();


    #region Public members

      public event CurrentItemTextChangedHandler CurrentItemTextChanged;
    public event StartHandler Started;
    public event StopHandler Stopped;
    public event WorkDoneHandler WorkDone;
    public event EventHandler InitialTimeoutElapsed;

    /// <summary>
    /// The timer is only wired here. ExecuteTask starts it when initialTimeout is true, and since
    /// no Interval is set it ticks on the UI thread at the Windows Forms default.
    /// </summary>
    public UITaskExecutor(Form ownerForm, bool initialTimeout, bool executeSynchronously)
    {
      if (ownerForm == null)
        throw new ArgumentNullException("hostingControl");

      myOwnerForm = ownerForm;
      myIsInitialTimeoutEnabled = initialTimeout;

      myProgressIndicator = new MyProgressIndicator(this);

      myTimer.Tick += OnTimerTick;

      myIsSynchronousExecution = executeSynchronously;
    }

    /// <summary>
    /// The base TaskHelper posts Run to the owner form's queue, while AsyncTaskHelper runs it on a
    /// new thread.
    /// </summary>
    private TaskHelper CreateTaskHelper(TaskWithProgress taskWithProgress)
    {
      if (myIsSynchronousExecution)
        return new TaskHelper(this, taskWithProgress);
      else
        return new AsyncTaskHelper(this, taskWithProgress);
    }

    /// <summary>
    /// Delegates to the indicator the task receives; TaskHelper.Run records cancellation only if
    /// the task then throws ProcessCancelledException.
    /// </summary>
    public void Cancel()
    {
      Logger.Assert(myProgressIndicator != null);
      myProgressIndicator.Cancel();
    }

    /// <summary>
    /// Filtered pump used while the initial timeout is pending. The count is raised before the
    /// first pass signals myInMessageLoopEvent, so a released worker finds TaskHelper.Run's
    /// assertion true. The loop runs until Stop clears myNeedDoEvents, and the previous cursor is
    /// restored afterwards.
    /// </summary>
    private void RunMessageLoop()
    {
      Cursor savedCursor = Cursor.Current;
      myInMessageLoopCount++;

      bool isFirstLoop = true;
      while (myNeedDoEvents)
      {
        if (isFirstLoop)
        {
          myInMessageLoopEvent.Set();
          isFirstLoop = false;
        }

        // it may be overwritten during the execution
        Cursor.Current = Cursors.WaitCursor;

        MSG msg = new MSG();
        // When GetMessage returns false, nothing is dispatched and the loop waits up to 100 ms for
        // queued input.
        if (Win32Declarations.GetMessage(ref msg, IntPtr.Zero, 0, 0))
        {
          // keyboard and mouse input and commands are swallowed while the task runs
          if ((msg.message < WM_KEYFIRST || msg.message > WM_KEYLAST) &&
            (msg.message < WM_MOUSEFIRST || msg.message > WM_MOUSELAST) &&
            msg.message != WM_COMMAND)
          {
            Win32Declarations.TranslateMessage(ref msg);
            Win32Declarations.DispatchMessage(ref msg);
          }
        }
        else
          Win32Declarations.MsgWaitForMultipleObjects(1, 0, true, 100, QS_ALLINPUT);
      }
      Cursor.Current = savedCursor;
      myInMessageLoopCount--;
    }

    /// <summary>
    /// Posts or starts the task, then blocks in a pump until Stop ends it. AfterTaskFinished and
    /// the modality removal run in finally even if the pump throws. The result and canceled are
    /// read only after the pump exits, so they describe the finished task. The exception is when
    /// OnInitialTimeoutElapsed returns early on an already canceled indicator: then no pump runs at
    /// all.
    /// </summary>
    protected object ExecuteTask(TaskHelper taskHelper, string taskName, bool cancelable, out bool canceled)
    {
      Invocator.AddToModalityState(myOwnerForm);
      if (BeforeTaskStarted != null)
        BeforeTaskStarted(taskHelper.Thread);

      try
      {
        taskHelper.BeginInvoke();
        // In synchronous mode Run is only queued. In asynchronous mode the worker blocks on
        // myInMessageLoopEvent, which no pump has set yet.
        Logger.Assert(taskHelper.State == TaskHelperExecutionState.UNSTARTED, "BeginInvoke has started execution immediately.");

        // With the timeout disabled, the unfiltered pump in OnInitialTimeoutElapsed is entered at
        // once.
        if (myIsInitialTimeoutEnabled)
        {
          myTimer.Start();
          RunMessageLoop();
        }
        else
          OnInitialTimeoutElapsed();

        canceled = taskHelper.IsCanceled;
      }
      finally
      {
        if (AfterTaskFinished != null)
          AfterTaskFinished(taskHelper.Thread);
        Invocator.RemoveFromModalityState(myOwnerForm);
      }

      return taskHelper.Result;
    }

    public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
    {
      return ExecuteTask(CreateTaskHelper(task), taskName, true, out canceled);
    }

    public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
    {
      bool canceled;
      return ExecuteTask(CreateTaskHelper(task), taskName, false, out canceled);
    }
    public event ThreadHandler BeforeTaskStarted;
    public event ThreadHandler AfterTaskFinished;

    #endregion
    #region Private members

    public void Dispose() {}

    /// <summary>
    /// Runs on the task's thread; from a worker it re-posts itself to the owner form. WorkDone gets
    /// the indicator's overall Fraction truncated to a percent, so 0.427 becomes 42, whatever the
    /// units argument is. DoEvents lets a synchronous task, which holds the UI thread, keep the
    /// window painting and the timer ticking.
    /// </summary>
    public void OnUnitsUpdated(double units)
    {
      if (myOwnerForm.InvokeRequired)
      {
        myOwnerForm.BeginInvoke(new UnitsUpdatedHandler(OnUnitsUpdated), new object[]{units});
        return;
      }

      if (WorkDone != null)
        WorkDone((int)(myProgressIndicator.Fraction * 100));

      Application.DoEvents();
    }

    /// <summary>
    /// totalUnits is -1 when the indicator was started without a total.
    /// </summary>
    public void OnStarted(int totalUnits)
    {
      if (myOwnerForm.InvokeRequired)
      {
        myOwnerForm.BeginInvoke(new StartHandler(OnStarted), new object[]{totalUnits});
        return;
      }

      if (Started != null)
        Started(totalUnits);
    }

    private delegate void UnitsUpdatedHandler(double units);

    /// <summary>
    /// Each override updates ProgressIndicatorBase state first and notifies the owner second, so
    /// WorkDone reads an already advanced Fraction.
    /// </summary>
    private class MyProgressIndicator: ProgressIndicatorBase
    {
      UITaskExecutor myOwner;

      public MyProgressIndicator(UITaskExecutor owner)
      {
        myOwner = owner;
      }

      public override void Advance(double units)
      {
        base.Advance(units);
        myOwner.OnUnitsUpdated(units);
      }

      public override void Start()
      {
        base.Start();
        myOwner.OnStarted(-1);
      }

      public override void Start(int totalWorkUnits)
      {
        base.Start(totalWorkUnits);
        myOwner.OnStarted(totalWorkUnits);
      }

      public override string CurrentItemText
      {
        set 
        { 
          base.CurrentItemText = value; 
          myOwner.OnSetCurrentItemText(value);
        }
      }

      public double Fraction
      {
        get { return base.Fraction; }
      }
    }

    public void OnSetCurrentItemText(string value)
    {
      if (myOwnerForm.InvokeRequired)
      {
        myOwnerForm.BeginInvoke(new CurrentItemTextChangedHandler(OnSetCurrentItemText), new object[]{value});
        return;
      }

      if (CurrentItemTextChanged != null)
        CurrentItemTextChanged(value);
    }

    /// <summary>
    /// Reached from TaskHelper.Run's finally, on whichever thread ran the task. From a worker it is
    /// posted, and that posted message itself wakes a pump blocked in GetMessage. Nothing sets
    /// myNeedDoEvents back to true, so any later pump on this executor exits at once.
    /// </summary>
    private void Stop()
    {
      if (myOwnerForm.InvokeRequired)
      {
        myOwnerForm.BeginInvoke(new StopHandler(Stop));
        return;
      }

      myNeedDoEvents = false;
      myTimer.Stop();

      if (Stopped != null)
        Stopped();
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
      OnInitialTimeoutElapsed();
    }

    /// <summary>
    /// Runs at most once per executor, either from the timer tick or directly from ExecuteTask. The
    /// posted SetInMessageLoopEvent fires when this pump dispatches it and releases a waiting
    /// worker. The nested pump is skipped for a synchronous task already inside RunMessageLoop.
    /// Entering it there, from the task's own DoEvents call, would block that task until Stop, and
    /// only the end of that task can reach Stop.
    /// </summary>
    private void OnInitialTimeoutElapsed()
    {
      if (!myInitialTimeoutElapsedRaised)
      {
        myInitialTimeoutElapsedRaised = true;

        if (myProgressIndicator.IsCanceled)
          return;

        // run message loop
        myOwnerForm.BeginInvoke(new MethodInvoker(SetInMessageLoopEvent));
        if (InitialTimeoutElapsed != null)
          InitialTimeoutElapsed(this, EventArgs.Empty);
        if (!myIsSynchronousExecution || myInMessageLoopCount == 0)
        {
          myInMessageLoopCount++;
          while (myNeedDoEvents)
          {
            MSG msg = new MSG();
            if (Win32Declarations.GetMessage(ref msg, IntPtr.Zero, 0, 0))
            {
              Win32Declarations.TranslateMessage(ref msg);
              Win32Declarations.DispatchMessage(ref msg);
            }
            else
              Win32Declarations.MsgWaitForMultipleObjects(1, 0, true, 100, QS_ALLINPUT);
          }
          myInMessageLoopCount--;
        }
      }
    }

    private void SetInMessageLoopEvent()
    {
      myInMessageLoopEvent.Set();
    }

    protected enum TaskHelperExecutionState
    {
      UNSTARTED, RUNNING, FINISHED
    }

    /// <summary>
    /// Holds one task's outcome. State moves from UNSTARTED to RUNNING to FINISHED, and Result and
    /// IsCanceled mean something only once it is FINISHED.
    /// </summary>
    protected class TaskHelper
    {
      private TaskWithProgress myTaskWithProgress;
      private bool myIsCanceled;
      private object myResult;
      private TaskHelperExecutionState myState;
      protected UITaskExecutor myUITaskExecutor;

      public TaskHelper(UITaskExecutor uiTaskExecutor, TaskWithProgress taskWithProgress)
      {
        myUITaskExecutor = uiTaskExecutor;
        myTaskWithProgress = taskWithProgress;
      }

      public TaskHelperExecutionState State
      {
        get { return myState; }
      }

      /// <summary>
      /// Must run while a pump is active, as asserted. The task holds a read lock from
      /// ReadLockCookie throughout. ProcessCancelledException sets IsCanceled and leaves Result
      /// null. Other exceptions are logged and rethrown. Stop in finally runs on every path, so the
      /// pump always ends.
      /// </summary>
      public virtual void Run()
      {
        myState = TaskHelperExecutionState.RUNNING;
        Logger.Assert(myUITaskExecutor.myInMessageLoopCount > 0, "Attempted to start the task while not in message loop");
        try
        {
          try
          {
            using (ReadLockCookie.Create())
              myResult = myTaskWithProgress(myUITaskExecutor.myProgressIndicator);
          }
          catch (ProcessCancelledException)
          {
            myIsCanceled = true;
          }
          catch (Exception ex)
          {
            Logger.LogException(ex);
            throw;
          }
        }
        finally
        {
          myUITaskExecutor.Stop();
          myState = TaskHelperExecutionState.FINISHED;
        }
      }

      public virtual void BeginInvoke()
      {
        myUITaskExecutor.myOwnerForm.BeginInvoke(new MethodInvoker(Run));
      }

      public bool IsCanceled
      {
        get { return myIsCanceled; }
      }

      public object Result
      {
        get { return myResult; }
      }

      /// <summary>
      /// For the synchronous helper this is the thread reading the property, which in ExecuteTask
      /// is its caller.
      /// </summary>
      public virtual Thread Thread
      {
        get { return Thread.CurrentThread; }
      }
    }

    /// <summary>
    /// Creates a new thread for each task. BeginInvoke starts it at once, but ThreadFunc blocks on
    /// myInMessageLoopEvent until a pump has begun, so base.Run's assertion holds and its posted
    /// progress calls have a pump to dispatch them.
    /// </summary>
    protected class AsyncTaskHelper: TaskHelper
    {
      public AsyncTaskHelper(UITaskExecutor uiTaskExecutor, TaskWithProgress taskWithProgress)
        : base(uiTaskExecutor, taskWithProgress)
      {
        myThread = new Thread(ThreadFunc);
      }

      private void ThreadFunc()
      {
        myUITaskExecutor.myInMessageLoopEvent.WaitOne();
        base.Run();
      }

      public override Thread Thread
      {
        get { return myThread; }
      }

      public override void Run()
      {
        myThread.Start();
      }

      public override void BeginInvoke()
      {
        Run();
      }

      private Thread myThread;
    }

    /// <summary>
    /// Win32 message ranges and a queue-status mask used by the pumps to filter input and to wait.
    /// </summary>
    private const int WM_KEYFIRST = 0x0100;
    private const int WM_KEYLAST = 0x0109;
    private const int WM_COMMAND = 0x0111;
    private const int WM_MOUSEFIRST = 0x0200;
    private const int WM_MOUSELAST = 0x020D;
    private const int QS_ALLINPUT = 0x00FF;

    private bool myNeedDoEvents = true;
    private Form myOwnerForm;
    private MyProgressIndicator myProgressIndicator;
    /// <summary>
    /// Auto-reset, so each Set releases one waiting worker. RunMessageLoop's first pass and the
    /// posted SetInMessageLoopEvent can both set it.
    /// </summary>
    private AutoResetEvent myInMessageLoopEvent = new AutoResetEvent(false);
    /// <summary>
    /// Depth of active pumps on the UI thread, read by TaskHelper.Run's assertion and by
    /// OnInitialTimeoutElapsed.
    /// </summary>
    private int myInMessageLoopCount;
    private System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
    private bool myIsInitialTimeoutEnabled;
    private bool myIsSynchronousExecution;
    private bool myInitialTimeoutElapsedRaised;
    #endregion
  }
}
