/*
 * Runs a TaskWithProgress behind a progress form while the calling UI thread keeps pumping
 * messages. ExecuteTask prepares the form and hands the task to a TaskHelper, which either posts
 * it to the UI thread or starts it on a new STA thread. The UI thread then shows a modal dialog,
 * or runs a filtered message loop that a timer tick later turns into a dialog. The task waits for
 * myInMessageLoopEvent and reports through MyProgressIndicator, whose calls are marshalled to the
 * UI thread. It finishes by calling Stop, which closes the dialog and ends the loop.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.Shell.Progress
{
    public class ProgressWindow : Form, ITaskExecutor
    {
        #region Member delegates

        /// <summary>
        /// These delegates let Update, Start, SetCurrentItemText and Stop re-post themselves to the
        /// UI thread through BeginInvoke when they are called from the task thread.
        /// </summary>
        private delegate void UpdateHandler(double units);

        private delegate void StartHandler(int totalWorkUnits);

        private delegate void SetCurrentItemTextHandler(string text);

        private delegate void StopHandler();

        #endregion

        #region Constants.

        private const string DOTS = "...";

        /// <summary>
        /// Interval of myTimer in milliseconds. When appearance is delayed, the first tick turns
        /// the silent message loop into a visible dialog, so a task that stops before then never
        /// shows the window.
        /// </summary>
        private const int DELAY_BEFORE_APPEARANCE = 1000;    // Delay before indeterminate progress window appearance.

        // Number of units to fill the progress bar.
        private const int UNITS_IN_PROGRESS_BAR = 100;

        #endregion

        #region Controls

        private ProgressBar myProgressBar;
        private Label myTaskNameLabel;
        private Label myCurrentItemTextLabel;
        private Button myButtonCancel;
        private Label myPercentageLabel;

        private Container components;

        #endregion

        private MyProgressIndicator myProgressIndicator;
        /// <summary>
        /// A Windows Forms timer: its Tick runs on the UI thread, and only while some loop is
        /// dispatching messages.
        /// </summary>
        private System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Length of the designer placeholder text of myCurrentItemTextLabel (79 characters), used
        /// as the cap in TruncateCurrentItemText.
        /// </summary>
        private readonly int myMaximumCurrentItemLength;

        private bool myIsAppearanceDelayed;
        /// <summary>
        /// Set on the first ShowDialog call and by Stop. Once it is true, ShowDialog returns at
        /// once, so a timer tick after the task has ended shows nothing.
        /// </summary>
        private bool myIsDialogShown;
        /// <summary>
        /// Condition of RunMessageLoop. Stop and the interactive branch of ShowDialog clear it,
        /// which ends any running custom loop.
        /// </summary>
        private bool myNeedDoEvents = true;

        /// <summary>
        /// Number of active loops entered through ShowDialog or RunMessageLoop. Run and ThreadFunc
        /// assert it is positive before invoking the task.
        /// </summary>
        private int myInMessageLoopCount;
        /// <summary>
        /// Signaled once a loop is running, either on the first pass of RunMessageLoop or when the
        /// dialog becomes visible. The background thread blocks on it before starting the task, and
        /// being auto-reset, each Set releases one wait.
        /// </summary>
        private AutoResetEvent myInMessageLoopEvent = new AutoResetEvent(false);

        #region Ctor/Dtor

        public ProgressWindow(bool delayAppearance)
        {
            InitializeComponent();

            Text = UIApplicationShell.Instance.Descriptor.ProductName;

            // The handle must exist on this thread before a task thread calls InvokeRequired or
            // BeginInvoke, since both need it to marshal calls back here.
            ForceCreateHandle();

            Logger.Assert(IsHandleCreated, @"Despite all efforts, could not create control's handle. Contact Windows Forms developers, only they know what hell it happens");

            myProgressIndicator = new MyProgressIndicator(this);
            myButtonCancel.KeyDown += OnButtonCancelKeyDown;

            myCurrentItemTextLabel.Visible = false;
            // Read before any item text is set, so the cap equals the placeholder's length.
            myMaximumCurrentItemLength = myCurrentItemTextLabel.Text.Length;

            myTaskNameLabel.Text = string.Empty;

            myTimer.Tick += OnTimerTick;
            myTimer.Interval = DELAY_BEFORE_APPEARANCE;
            myIsAppearanceDelayed = delayAppearance;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            myTimer.Dispose();
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.myProgressBar = new System.Windows.Forms.ProgressBar();
            this.myTaskNameLabel = new System.Windows.Forms.Label();
            this.myCurrentItemTextLabel = new System.Windows.Forms.Label();
            this.myButtonCancel = new System.Windows.Forms.Button();
            this.myPercentageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // myProgressBar
            // 
            this.myProgressBar.Location = new System.Drawing.Point(8, 56);
            this.myProgressBar.Name = "myProgressBar";
            this.myProgressBar.Size = new System.Drawing.Size(344, 16);
            this.myProgressBar.TabIndex = 0;
            // 
            // myTaskNameLabel
            // 
            this.myTaskNameLabel.Location = new System.Drawing.Point(8, 8);
            this.myTaskNameLabel.Name = "myTaskNameLabel";
            this.myTaskNameLabel.Size = new System.Drawing.Size(344, 16);
            this.myTaskNameLabel.TabIndex = 1;
            this.myTaskNameLabel.Text = "<Name of the current task>";
            // 
            // myCurrentItemTextLabel
            // 
            this.myCurrentItemTextLabel.AutoSize = true;
            this.myCurrentItemTextLabel.Location = new System.Drawing.Point(8, 32);
            this.myCurrentItemTextLabel.Name = "myCurrentItemTextLabel";
            this.myCurrentItemTextLabel.Size = new System.Drawing.Size(378, 16);
            this.myCurrentItemTextLabel.TabIndex = 2;
            this.myCurrentItemTextLabel.Text = "The maximal length of the text of the current item. The rest of the text will b";
            // 
            // myButtonCancel
            // 
            this.myButtonCancel.Location = new System.Drawing.Point(392, 48);
            this.myButtonCancel.Name = "myButtonCancel";
            this.myButtonCancel.Size = new System.Drawing.Size(80, 24);
            this.myButtonCancel.TabIndex = 3;
            this.myButtonCancel.Text = "Cancel";
            this.myButtonCancel.Click += new System.EventHandler(this.myButtonCancel_Click);
            // 
            // myPercentageLabel
            // 
            this.myPercentageLabel.Location = new System.Drawing.Point(352, 56);
            this.myPercentageLabel.Name = "myPercentageLabel";
            this.myPercentageLabel.Size = new System.Drawing.Size(40, 16);
            this.myPercentageLabel.TabIndex = 4;
            this.myPercentageLabel.Text = "100%";
            // 
            // ProgressWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(482, 86);
            this.ControlBox = false;
            this.Controls.Add(this.myPercentageLabel);
            this.Controls.Add(this.myButtonCancel);
            this.Controls.Add(this.myCurrentItemTextLabel);
            this.Controls.Add(this.myTaskNameLabel);
            this.Controls.Add(this.myProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressWindow";
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

        #region ITaskExecutor Members

        /// <summary>
        /// Backing delegates for the two events. Add and remove lock on this, and ExecuteTask
        /// invokes them with the helper's Thread.
        /// </summary>
        private ThreadHandler myBeforeStarted;
        private ThreadHandler myAfterStopped;

        public event ThreadHandler BeforeTaskStarted
        {
            add { lock (this) myBeforeStarted += value; }
            remove { lock (this) myBeforeStarted -= value; }
        }

        public event ThreadHandler AfterTaskFinished
        {
            add { lock (this) myAfterStopped += value; }
            remove { lock (this) myAfterStopped -= value; }
        }

        /// <summary>
        /// Starts the task on a separate thread through AsyncTaskHelper, with the Cancel button
        /// shown. canceled reports whether the task ended by throwing ProcessCancelledException.
        /// </summary>
        public virtual object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
        {
            AsyncTaskHelper taskHelper = new AsyncTaskHelper(this, task);
            return ExecuteTask(taskHelper, taskName, true, out canceled);
        }

        /// <summary>
        /// Hides the Cancel button; the assertion records that the task is expected not to end with
        /// ProcessCancelledException.
        /// </summary>
        public virtual object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
        {
            bool canceled;
            AsyncTaskHelper taskHelper = new AsyncTaskHelper(this, task);
            object result = ExecuteTask(taskHelper, taskName, false, out canceled);
            Logger.Assert(!canceled);
            return result;
        }

        /// <summary>
        /// Blocks the caller, inside the modal dialog or RunMessageLoop, until the task has
        /// stopped. It then returns the helper's Result, which stays null if the task threw.
        /// </summary>
        protected object ExecuteTask(TaskHelper taskHelper, string taskName, bool cancelable, out bool canceled)
        {
            // The form stays registered with the Invocator's modality state for the whole run and
            // is removed in finally, even when a step throws.
            Invocator.AddToModalityState(this);
            if (!cancelable)
            {
                // Narrows the form so the right margin matches the left one. With the designer
                // layout, 392 (percentage label right) plus 8 (bar left) gives a width of 400.
                Size = new Size(myPercentageLabel.Right + myProgressBar.Left, Size.Height);
                myButtonCancel.Visible = false;
            }
            myTaskNameLabel.Text = taskName;
            myPercentageLabel.Text = "";
            // The bar shows a marquee until the first progress update switches it to blocks in
            // DoUpdate.
            myProgressBar.Style = ProgressBarStyle.Marquee;
            myProgressBar.MarqueeAnimationSpeed = UNITS_IN_PROGRESS_BAR;
            // Started before the task, so the delayed appearance counts from here.
            myTimer.Start();

            // Receives the helper's Thread: the new background thread for AsyncTaskHelper, or the
            // calling thread for TaskHelper.
            if (myBeforeStarted != null)
                myBeforeStarted(taskHelper.Thread);

            canceled = false;
            try
            {
                taskHelper.BeginInvoke();
                // Neither helper can have started yet: the background thread blocks on
                // myInMessageLoopEvent, and the synchronous helper has only posted Run.
                Logger.Assert(taskHelper.State == TaskHelperExecutionState.UNSTARTED, @"BeginInvoke has started execution immediately.");

                // Either branch blocks here while messages are pumped; Stop ends both the dialog
                // and the loop.
                if (myIsAppearanceDelayed)
                {
                    RunMessageLoop();
                }
                else
                {
                    ShowDialog();
                }

                canceled = taskHelper.IsCanceled;
            }
            catch (Exception ex)
            {
                // Exceptions from the loop or the dialog are logged, and canceled stays false.
                Logger.LogException(ex);
            }
            finally
            {
                if (myAfterStopped != null)
                    myAfterStopped(taskHelper.Thread);
                Invocator.RemoveFromModalityState(this);
            }

            return taskHelper.Result;
        }

        #endregion

        #region Protected's

        /// <summary>
        /// Runs the task synchronously on the UI thread. BeginInvoke posts Run as a message, so the
        /// task starts only once a loop, dialog or RunMessageLoop, dispatches it.
        /// </summary>
        protected class TaskHelper
        {
            protected ProgressWindow myProgressWindow;
            protected TaskWithProgress myTaskWithProgress;
            protected bool myIsCanceled;
            protected object myResult;
            protected TaskHelperExecutionState myState;

            public TaskHelper(ProgressWindow progressWindow, TaskWithProgress taskWithProgress)
            {
                myProgressWindow = progressWindow;
                myTaskWithProgress = taskWithProgress;
            }

            public virtual void BeginInvoke()
            {
                myProgressWindow.BeginInvoke(new MethodInvoker(Run));
            }

            public TaskHelperExecutionState State
            {
                get
                {
                    return myState;
                }
            }

            /// <summary>
            /// Cancellation arrives as ProcessCancelledException and other exceptions are logged.
            /// Either way Stop runs, and since this is the UI thread it acts at once.
            /// </summary>
            public virtual void Run()
            {
                myState = TaskHelperExecutionState.RUNNING;

                Logger.Assert(myProgressWindow.myInMessageLoopCount > 0, "Attempted to start the task while not in message loop");

                try
                {
                    myResult = myTaskWithProgress.Invoke(myProgressWindow.myProgressIndicator);
                }
                catch (ProcessCancelledException)
                {
                    myIsCanceled = true;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
                finally
                {
                    myProgressWindow.Stop();
                    myState = TaskHelperExecutionState.FINISHED;
                }
            }

            public bool IsCanceled
            {
                get
                {
                    return myIsCanceled;
                }
            }

            public object Result
            {
                get
                {
                    return myResult;
                }
            }

            /// <summary>
            /// Reports the current thread; ExecuteTask reads it on the calling UI thread, which is
            /// also where Run executes.
            /// </summary>
            public virtual Thread Thread
            {
                get
                {
                    return Thread.CurrentThread;
                }
            }
        }

        /// <summary>
        /// Runs the task on a new STA thread while the UI thread pumps messages.
        /// </summary>
        protected class AsyncTaskHelper : TaskHelper
        {
            private Thread myThread;
            private bool myWriteLockTransferred;

            public AsyncTaskHelper(ProgressWindow progressWindow, TaskWithProgress taskWithProgress)
                : base(progressWindow, taskWithProgress)
            {
                myThread = new Thread(ThreadFunc);
                myThread.SetApartmentState(ApartmentState.STA);
                myThread.Name = String.Format("ProgressWindowBackgroundThread, delegate:{0}", taskWithProgress);
                // If the caller holds the shell write lock, it is transferred to the new thread
                // for the task, and ThreadFunc calls RestoreWriteLock afterwards.
                if (Shell.Instance.IsWriteLockHeld)
                {
                    myWriteLockTransferred = true;
                    Shell.Instance.TransferWriteLock(myThread);
                }
            }

            /// <summary>
            /// Here BeginInvoke calls Run, which is overridden to start the thread, so the task
            /// body lives in ThreadFunc.
            /// </summary>
            public override void BeginInvoke()
            {
                Run();
            }

            private void ThreadFunc()
            {
                try
                {
                    // Blocks until a loop is running, so the marshalled indicator calls and Stop
                    // have a loop to dispatch them.
                    myProgressWindow.myInMessageLoopEvent.WaitOne();
                    myState = TaskHelperExecutionState.RUNNING;

                    Logger.Assert(myProgressWindow.myInMessageLoopCount > 0, "Attempted to start the task while not in message loop");

                    myResult = myTaskWithProgress.Invoke(myProgressWindow.myProgressIndicator);
                }
                catch (ProcessCancelledException)
                {
                    myIsCanceled = true;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
                finally
                {
                    // RestoreWriteLock completes before Stop is posted, and so before the UI
                    // thread can leave its loop.
                    if (myWriteLockTransferred)
                    {
                        Shell.Instance.RestoreWriteLock();
                    }
                    myProgressWindow.Stop();
                    myState = TaskHelperExecutionState.FINISHED;
                }
            }

            public override Thread Thread
            {
                get
                {
                    return myThread;
                }
            }

            public override void Run()
            {
                myThread.Start();
            }
        }

        /// <summary>
        /// Creates the window handle if it doesn't exist yet, restoring the client size it had
        /// before. Errors are swallowed, and the constructor's assertion reports a failure.
        /// </summary>
        public void ForceCreateHandle()
        {
            if (IsHandleCreated)
            {
                return;
            }
            try
            {
                Size size = ClientSize;
                CreateHandle();
                ClientSize = size;
            }
            catch
            {
                // do nothing - this is the last attempt to create the window.
            }
        }

        // Callers may pass too long strings as the current item text.
        private string TruncateCurrentItemText(string text)
        {
            // With the 79-character cap, a 100-character text becomes its first 76 characters plus
            // "...", 79 in all; texts of up to 79 characters pass unchanged.
            if (text.Length > myMaximumCurrentItemLength)
            {
                return text.Substring(0, myMaximumCurrentItemLength - DOTS.Length) + DOTS;
            }
            return text;
        }

        private void DoUpdate(double units)
        {
            if (IsDisposed)
            {
                return;
            }

            // Progress comes from the indicator's Fraction, not from units: a fraction of 0.456
            // gives 45. ProgressBar.Value rejects values outside Minimum..Maximum, so Fraction is
            // expected to lie between 0 and 1.
            int nextValue = (int)(myProgressIndicator.Fraction * 100);

            myProgressBar.Style = ProgressBarStyle.Blocks;
            myProgressBar.Value = nextValue;

            double currentValue = (double)(myProgressBar.Value - myProgressBar.Minimum)/(myProgressBar.Maximum - myProgressBar.Minimum);
            // The percentage is read back from the bar and capped at 99, so the label never reads
            // 100% while the window is up; a value of 45 out of 100 shows "45%".
            myPercentageLabel.Text = Math.Min((int)(currentValue*100), 99) + "%"; // avoid 100% in error
        }

        /// <summary>
        /// From the task thread the update is posted and the method returns. On the UI thread
        /// (synchronous helper) it updates directly and then calls DoEvents, so the form repaints
        /// while the task blocks the thread.
        /// </summary>
        private void Update(double units)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateHandler(DoUpdate), new object[] { units });
                return;
            }
            else
            {
                DoUpdate(units);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// The bar always spans 100 units whatever totalWorkUnits is, including the -1 passed for
        /// an indeterminate start, because DoUpdate works in percent.
        /// </summary>
        private void Start(int totalWorkUnits)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StartHandler(Start), new object[] { totalWorkUnits });
                return;
            }

            myProgressBar.Maximum = UNITS_IN_PROGRESS_BAR;
        }

        /// <summary>
        /// The label starts hidden and appears when text is first set.
        /// </summary>
        private void SetCurrentItemText(string text)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SetCurrentItemTextHandler(SetCurrentItemText), new object[] { text });
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            if (!myCurrentItemTextLabel.Visible)
            {
                myCurrentItemTextLabel.Visible = true;
            }
            myCurrentItemTextLabel.Text = TruncateCurrentItemText(text);
        }

        /// <summary>
        /// From the task thread this is posted and runs when the loop dispatches it. Setting
        /// DialogResult closes the modal dialog, clearing myNeedDoEvents ends RunMessageLoop, and
        /// myIsDialogShown keeps a later timer tick from opening the dialog.
        /// </summary>
        private void Stop()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StopHandler(Stop), new object[0]);
                return;
            }
            DialogResult = DialogResult.OK;
            myNeedDoEvents = false;
            myIsDialogShown = true;
        }

        #region Progress indicator.

        /// <summary>
        /// Forwards each progress call to the base indicator first and then to the owning window,
        /// which marshals it to the UI thread.
        /// </summary>
        private class MyProgressIndicator : ProgressIndicatorBase
        {
            private ProgressWindow myOwner;

            public MyProgressIndicator(ProgressWindow owner)
            {
                myOwner = owner;
            }

            public override void Advance(double units)
            {
                base.Advance(units);
                myOwner.Update(units);
            }

            public override void Start()
            {
                base.Start();
                myOwner.Start(-1);
            }

            public override void Start(int totalWorkUnits)
            {
                base.Start(totalWorkUnits);
                myOwner.Start(totalWorkUnits);
            }

            public override string CurrentItemText
            {
                set
                {
                    base.CurrentItemText = value;
                    myOwner.SetCurrentItemText(value);
                }
            }

            public override bool IsCanceled
            {
                get
                {
                    return base.IsCanceled;
                }
            }

            /// <summary>
            /// Exposes the base class's Fraction to DoUpdate.
            /// </summary>
            public double Fraction
            {
                get
                {
                    return base.Fraction;
                }
            }
        }

        #endregion

        #endregion

        #region Canceling progress

        /// <summary>
        /// A close that would leave DialogResult as Cancel is refused, so the window stays open
        /// until Stop sets OK.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        #endregion

        #region DoEvents emulation

        // This method runs message loop, as DoEvents() does but it can be stopped by *any* call of Stop().
        // DoEvents can be stopped by Application.ExitThread() and only.
        public void ShowDialog()
        {
            if (myIsDialogShown)
            {
                return; // okay, already shown
            }
            myIsDialogShown = true;

            // Counted before showing, so Run and ThreadFunc see a positive count once the dialog
            // is visible.
            ++myInMessageLoopCount;
            // Without an interactive session a modal dialog can't be shown, so the custom loop
            // pumps messages instead. Mono calls every session non-interactive; on Unix the handle
            // made in the constructor shows that a display is there.
            if (Environment.UserInteractive || Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Clearing it also ends an enclosing RunMessageLoop once this dialog closes, as
                // happens when the timer opens the dialog from inside the delayed loop.
                myNeedDoEvents = false;
                IWin32Window owner = UIApplicationShell.Instance.MainWindow;
                ShowDialog(owner);
            }
            else
            {
                // This branch runs the custom loop, nested inside RunMessageLoop when the call
                // came from a timer tick.
                myNeedDoEvents = true;
                RunMessageLoop();
            }
            --myInMessageLoopCount;
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged (e);
            // Becoming visible means the modal loop is running, so the waiting background thread
            // may start.
            if (Visible)
            {
                myInMessageLoopEvent.Set();
            }
        }

        /// <summary>
        /// Runs only while a loop dispatches messages; ShowDialog returns at once if the dialog was
        /// already shown or Stop has already run.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            ShowDialog();
        }

        /// <summary>
        /// Escape on the focused Cancel button acts like a click.
        /// </summary>
        private void OnButtonCancelKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                myButtonCancel_Click(sender, e);
            }
        }

        /// <summary>
        /// Only marks the indicator canceled. The window stays open until the task returns or
        /// throws and Stop runs.
        /// </summary>
        private void myButtonCancel_Click(object sender, EventArgs e)
        {
            myProgressIndicator.Cancel();
        }

        /// <summary>
        /// Exceptions from message handling are logged and swallowed, so they don't escape the
        /// modal loop or RunMessageLoop.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        // Actual message loop
        private void RunMessageLoop()
        {
            // Saved and restored at the end, because each pass sets the wait cursor.
            Cursor oldCursor = Cursor.Current;
            // Counted before the event is set, so the released task sees a positive count.
            ++myInMessageLoopCount;
            bool bInvokedEvent = true;
            while (myNeedDoEvents)
            {
                if (bInvokedEvent)
                {
                    // Set on the first pass only, releasing a waiting background thread now that
                    // this loop runs.
                    myInMessageLoopEvent.Set();
                    bInvokedEvent = false;
                }
                Cursor.Current = Cursors.WaitCursor;
                MSG msg = new MSG();
                // Fetches messages for any window of this thread. User input and WM_COMMAND are
                // dropped, so no input reaches any window, the progress form included. Posted
                // BeginInvoke calls, timer ticks and paints are still dispatched.
                if (Win32Declarations.GetMessage(ref msg, IntPtr.Zero, 0, 0))
                {
                    if (!((msg.message >= 0x0200 && msg.message <= 0x020D) ||    // mouse messages
                         (msg.message >= 0x0100 && msg.message <= 0x0109) ||     // keyboard messages
                         (msg.message == 0x0111)))                               // WM_COMMAND
                    {
                        // we *do not* filter paint messages - this allows seeing Progress Dialog controls
                        Win32Declarations.TranslateMessage(ref msg);
                        Win32Declarations.DispatchMessage(ref msg);
                    }
                    else
                    {
                        // drop the message
                    }
                }
                else
                {
                    // handle idle message
                    Win32Declarations.MsgWaitForMultipleObjects(1, 0, true, UNITS_IN_PROGRESS_BAR, 255);
                }
            }
            Cursor.Current = oldCursor;
            --myInMessageLoopCount;
        }

        #endregion

        /// <summary>
        /// Written by the helpers: UNSTARTED until the task body begins, RUNNING while it runs, and
        /// FINISHED after Stop has been called.
        /// </summary>
        protected enum TaskHelperExecutionState
        {
            UNSTARTED,
            RUNNING,
            FINISHED,
        }

    }
}
