/*
 * Runs a task under a progress dialog and returns to the caller only after the task ends.
 * ExecuteTask hands the task to a TaskHelper, which either posts it to the window's thread or
 * starts it on a new thread that waits on myInMessageLoopEvent. Meanwhile the caller pumps
 * messages, either in RunMessageLoop while appearance is delayed or in the modal ShowDialog. The
 * timer turns a delayed loop into the dialog after DELAY_BEFORE_APPEARANCE. The task reports
 * through MyProgressIndicator, whose calls are marshalled to the window's thread, and Run ends
 * with Stop, which releases the caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.Progress
{
  public class ProgressWindow: Form, ITaskExecutor
  {
	#region Stupid Interronbang procedures
	private class MyLabel: Label
	{
		public MyLabel()
			: base()
		{
		}
	}
	#endregion

	#region ProgressIndicator
	/// <summary>
	/// Passes each progress report both to the base indicator and to the owner window, so the
	/// dialog follows what the task reports.
	/// </summary>
	private class MyProgressIndicator: ProgressIndicatorBase
	{
		private ProgressWindow myOwner = null;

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

		public double Fraction
		{
			get
			{
				return base.Fraction;
			}
		}
	}
	#endregion

	private System.Windows.Forms.ProgressBar myProgressBar;
	private MyLabel myTaskNameLabel;
	private MyLabel myCurrentItemTextLabel;
	private System.Windows.Forms.Button myButtonCancel;
	private System.Windows.Forms.Label myPercentageLabel;

	private const string DOTS = "...";

	private MyProgressIndicator myProgressIndicator = null;
	private const int DELAY_BEFORE_APPEARANCE = 1000;
	private const int UNITS_IN_PROGRESS_BAR = 100;
	private const int GAP_WIDTH = 5;

	/// <summary>
	/// When true, ExecuteTask pumps messages without showing the window, and the window appears
	/// only if the task is still running when the timer fires.
	/// </summary>
	private bool myIsAppearanceDelayed = false;

	/// <summary>
	/// The level of message loops in this stack
	/// </summary>
	/// <remarks>
	/// At any given moment, it equals
	/// 0 if there are no active message loops
	/// 1 if a background task has started or the idle loop has started before the background task
	/// 2 if [1] and the idle loop has started after that
	/// etc.
	/// </remarks>
	private int myInMessageLoopCount = 0;

	/// <summary>
	/// Set to the length of the designer's placeholder text on the current-item label; longer item
	/// texts are cut to this length.
	/// </summary>
	private readonly int myMaximumCurrentItemLength;

    public ProgressWindow(bool delayAppearance)
    {
			InitializeComponent();

			// Creating the handle here lets Invoke, BeginInvoke and InvokeRequired work before the
			// window is shown, and the task helpers depend on that.
			CreateHandle();

			myProgressIndicator = new MyProgressIndicator(this);

			myButtonCancel.KeyDown += new KeyEventHandler(OnButtonCancelKeyDown);
			myCurrentItemTextLabel.Visible = false;
			myMaximumCurrentItemLength = myCurrentItemTextLabel.Text.Length;
			myTaskNameLabel.Text = String.Empty;

			myTimer.Tick += new EventHandler(OnTimerTick);
			myTimer.Interval = DELAY_BEFORE_APPEARANCE;

			myIsAppearanceDelayed = delayAppearance;
    }

		/// <summary>
		/// Example with a maximum of 10: "abcdefghijkl" (12 chars) becomes "abcdefg" plus DOTS, 10
		/// chars in all. Text at or under the maximum is kept whole.
		/// </summary>
		private string TruncateCurrentItemText(string text)
		{
			if (text.Length > myMaximumCurrentItemLength)
			{
				return text.Substring(0, myMaximumCurrentItemLength - DOTS.Length) + DOTS;
			}
			return text;
		}

		private delegate void UpdateHandler(double units);

		/// <summary>
		/// The bar is set from the indicator's Fraction scaled to 0..100, so Fraction must stay
		/// within 0..1, since ProgressBar.Value outside Minimum..Maximum throws. The label is
		/// computed from the bar and capped at 99: a Fraction of 1.0 sets the bar to 100 of 100 but
		/// shows "99%".
		/// </summary>
		private void DoUpdate(double units)
		{
			if (! IsDisposed)
			{
				myProgressBar.Value = (int) (myProgressIndicator.Fraction * 100);
				double fraction = (double) (myProgressBar.Value - myProgressBar.Minimum)/(myProgressBar.Maximum - myProgressBar.Minimum);
				myPercentageLabel.Text = Math.Min((int) (fraction * 100), 99)	+ "%";
			}
		}

		/// <summary>
		/// From another thread, the update is marshalled and waits for the window's thread. On the
		/// window's own thread, DoEvents lets the dialog repaint and lets Cancel react while the
		/// task keeps that thread busy.
		/// </summary>
		private void Update(double units)
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateHandler(DoUpdate), new object[] { units });
			}
			else
			{
				DoUpdate(units);
				Application.DoEvents();
			}
		}

		private delegate void StartHandler(int totalWorkUnits);

		/// <summary>
		/// Whatever the count, Maximum becomes 100 and Minimum keeps the ProgressBar default of 0,
		/// which matches the percent that DoUpdate writes.
		/// </summary>
		private void Start(int totalWorkUnits)
		{
			if (InvokeRequired)
			{
				Invoke(new StartHandler(Start), new object[] { totalWorkUnits });
			}
			else
			{
				myProgressBar.Maximum = UNITS_IN_PROGRESS_BAR;
			}
		}

		private delegate void SetCurrentItemTextHandler(string text);

		/// <summary>
		/// The label stays hidden until the first item text arrives; text that reaches a disposed
		/// window is dropped.
		/// </summary>
		private void SetCurrentItemText(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new SetCurrentItemTextHandler(SetCurrentItemText), new object[] { text });
			}
			else
			{
				if (IsDisposed)
					return;

				if (! myCurrentItemTextLabel.Visible)
				{
					myCurrentItemTextLabel.Visible = true;
				}

				myCurrentItemTextLabel.Text = TruncateCurrentItemText(text);
			}
		}

		private delegate void StopHandler();

		/// <summary>
		/// Setting DialogResult closes a modal ShowDialog, and clearing myNeedDoEvents ends
		/// RunMessageLoop. Stopping the timer keeps a delayed window from appearing after the task
		/// is done.
		/// </summary>
		private void Stop()
		{
			if (InvokeRequired)
			{
				Invoke(new StopHandler(Stop), new object[0]);
			}
			else
			{
				DialogResult = DialogResult.OK;
				myNeedDoEvents = false;
				myTimer.Stop();
			}
		}

		#region Win-specific stuff:
		private System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
		private bool myNeedDoEvents = true;
		private bool myIsDialogShown = false;
		/// <summary>
		/// Signaled after a Windows message loop has been run,
		/// either in ShowDialog or in the idle loop.
		/// </summary>
		private AutoResetEvent myInMessageLoopEvent = new AutoResetEvent(false);

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Blocks in the modal loop until Stop sets DialogResult. Because myNeedDoEvents is cleared
		/// first, a RunMessageLoop interrupted by the timer tick ends as soon as the dialog
		/// returns. The count keeps Run's assertion true while only the dialog pumps messages.
		/// </summary>
		public void ShowDialog()
		{
			if (myIsDialogShown)
				return;

			myIsDialogShown = true;
			myNeedDoEvents = false;

			myInMessageLoopCount++;

			ShowDialog(((UIManager) UIManager.Instance).GetMainWindow());

			myInMessageLoopCount--;

			myIsDialogShown = false;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);

			if (Visible)
			{
				// Notify the waiting thread that it can change its IsBackground property
				// (because the visible property has changed and may have created window handle if it wasn't already created)
				myInMessageLoopEvent.Set();
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			ShowDialog();
		}

		private void OnButtonCancelKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				myButtonCancel_Click(sender, e);
		}

		/// <summary>
		/// Cancelling only marks the indicator; the window stays open until the task returns and
		/// Run calls Stop.
		/// </summary>
		private void myButtonCancel_Click(object sender, EventArgs e)
		{
			myProgressIndicator.Cancel();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
		}

		/// <summary>
		/// Pumps the thread's messages itself while a delayed window stays hidden, so posted tasks,
		/// marshalled updates and the timer tick all run. It returns once Stop or ShowDialog clears
		/// myNeedDoEvents.
		/// </summary>
		private void RunMessageLoop()
		{
			myInMessageLoopCount++;

			bool firstTime = true;
			while (myNeedDoEvents)
			{
				if (firstTime)
				{
					// Notify the waiting thread that it can change its IsBackground property
					// (as soon as we see any message)
					myInMessageLoopEvent.Set();
					firstTime = false;
				}

				UIManager.Instance.SetWaitCursor();

				MSG msg = new MSG();
				// let .NET processes messages targeted to the window
				// don't let it to use windows proc
				if (Win32Declarations.GetMessage(ref msg, IntPtr.Zero, 0, 0))
				{
					if ((0x100 <= msg.message && msg.message <= 0x109) ||
							(0x200 <= msg.message && msg.message <= 0x20D))
					{
						// do nothing to prevent the main window from activation and other mess
					}
					else
					{
						Win32Declarations.TranslateMessage(ref msg);
						Win32Declarations.DispatchMessage(ref msg);
					}
				}
				else
				{
					// When no message is taken, the loop waits up to 100 ms before testing
					// myNeedDoEvents again.
					Win32Declarations.MsgWaitForMultipleObjects(1, 0, true, 100, 255);
				}
			}

			myInMessageLoopCount--;
		}

		#region TaskHelper class

		#region TaskExecutionState enum
		/// <summary>
		/// ExecuteTask asserts that a helper is still UNSTARTED right after BeginInvoke, so a
		/// helper must not run the task inside that call.
		/// </summary>
		protected enum TaskHelperExecutionState
		{
			UNSTARTED,
			RUNNING,
			FINISHED
		}
		#endregion

		/// <summary>
		/// BeginInvoke posts Run to the window's message queue, so the task starts only once
		/// ShowDialog or RunMessageLoop pumps messages; Run's assertion checks this.
		/// </summary>
		protected class TaskHelper
		{
			protected ProgressWindow myProgressWindow;
			private TaskWithProgress myTaskWithProgress;
			private object myResult;
			private bool myIsCanceled = false;
			private Exception myException = null;

			private TaskHelperExecutionState myState = TaskHelperExecutionState.UNSTARTED;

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
			/// Keeps the outcome instead of letting it escape. Stop in finally ends the caller's
			/// wait even when the task threw.
			/// </summary>
			public virtual void Run()
			{
				myState = TaskHelperExecutionState.RUNNING;
				Logger.Assert(myProgressWindow.myInMessageLoopCount > 0, "Attempted to start the task while not in message loop");
				try
				{
					myResult = myTaskWithProgress(myProgressWindow.myProgressIndicator);
				}
				catch (ProcessCancelledException)
				{
					myIsCanceled = true;
				}
				catch (Exception e)
				{
					myException = e;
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

			public Exception Exception
			{
				get
				{
					return myException;
				}
			}

			public object Result
			{
				get
				{
					return myResult;
				}
			}

			public virtual Thread Thread
			{
				get
				{
					return Thread.CurrentThread;
				}
			}
		}
		#endregion

		#region AsyncTaskHelper class
		/// <summary>
		/// BeginInvoke and Run only start the thread. ThreadFunc then waits for a message loop to
		/// be running, or for the window to become visible, before calling the base Run, so the
		/// task's marshalled calls can be served.
		/// </summary>
		protected class AsyncTaskHelper: TaskHelper
		{
			private Thread myThread;

			public AsyncTaskHelper(ProgressWindow progressWindow, TaskWithProgress taskWithProgress)
				: base(progressWindow, taskWithProgress)
			{
				// Created but not started, so BeforeTaskStarted handlers receive this Thread
				// before the task runs on it.
				myThread = new Thread(new ThreadStart(ThreadFunc));
			}

			public override void BeginInvoke()
			{
				Run();
			}

			private void ThreadFunc()
			{
				// An AutoResetEvent stays signalled until a waiter passes, so a Set that comes
				// before this wait is not lost.
				myProgressWindow.myInMessageLoopEvent.WaitOne();

				base.Run();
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
		#endregion

		#region ExecuteTask
		public virtual object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
		{
			AsyncTaskHelper taskHelper = new AsyncTaskHelper(this, task);
			return ExecuteTask(taskHelper, taskName, true, out canceled);
		}

		public virtual object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
		{
			bool canceled;
			AsyncTaskHelper taskHelper = new AsyncTaskHelper(this, task);
			object result = ExecuteTask(taskHelper, taskName, false, out canceled);

			// Hiding Cancel does not stop the task itself from throwing ProcessCancelledException;
			// this assertion reports that case.
			Logger.Assert(! canceled);

			return result;
		}

		/// <summary>
		/// Shows the window, starts the task and returns only after it ends. canceled is true only
		/// when the task threw ProcessCancelledException; any other exception of the task is thrown
		/// again here, on the caller's thread.
		/// </summary>
		protected object ExecuteTask(TaskHelper taskHelper, string taskName, bool cancelable, out bool canceled)
		{
			if (!cancelable)
			{
				ClientSize = new Size(myCurrentItemTextLabel.Width + GAP_WIDTH, ClientSize.Height);
				myButtonCancel.Visible = false;
			}
			
			myTaskNameLabel.Text = taskName;
			myPercentageLabel.Text = "0%";

			// The timer is started in both modes; for an undelayed window the tick finds the
			// dialog already up and does nothing.
			myTimer.Start();

			if (BeforeTaskStarted != null)
			{
				// Raised before BeginInvoke, so handlers act on the task's thread before the task
				// starts.
				BeforeTaskStarted(taskHelper.Thread);
			}

			try
			{
				taskHelper.BeginInvoke();

				Logger.Assert(taskHelper.State == TaskHelperExecutionState.UNSTARTED, "BeginInvoke has started execution immediately.");

				// Both branches wait for Stop, which Run calls last.
				if (myIsAppearanceDelayed)
				{
					RunMessageLoop();
				}
				else
				{
					ShowDialog();
				}

				canceled = taskHelper.IsCanceled;
				if (taskHelper.Exception != null)
				{
					throw taskHelper.Exception;
				}
			}
			finally
			{
				// Raised even when the task's exception is rethrown, so whatever BeforeTaskStarted
				// handlers set up can be undone.
				if (AfterTaskFinished != null)
				{
					AfterTaskFinished(taskHelper.Thread);
				}
			}

			return taskHelper.Result;
		}
		#endregion

		#region Components
		public event ThreadHandler BeforeTaskStarted;
		public event ThreadHandler AfterTaskFinished;

		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.myProgressBar = new System.Windows.Forms.ProgressBar();
			this.myTaskNameLabel = new MyLabel();
			this.myCurrentItemTextLabel = new MyLabel();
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
			this.Text = "MelbeTra";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
  }

	/// <summary>
	/// Shows its dialog at once and runs the posted task inside that modal loop on the window's
	/// thread; Update's DoEvents keeps the dialog responsive.
	/// </summary>
	public class SyncProgressWindow: ProgressWindow
	{
		public SyncProgressWindow()
			: base(false)
		{
		}

		public override object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
		{
			TaskHelper taskHelper = new TaskHelper(this, task);
			return ExecuteTask(taskHelper, taskName, true, out canceled);
		}

		public override object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
		{
			TaskHelper taskHelper = new TaskHelper(this, task);
			bool ignoredCanceled;
			return ExecuteTask(taskHelper, taskName, false, out ignoredCanceled);
		}
	}
}
