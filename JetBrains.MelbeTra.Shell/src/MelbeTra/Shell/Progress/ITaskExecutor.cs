using System;
using System.Threading;


namespace JetBrains.MelbeTra.Shell.Progress
{
    /// <summary>
    /// Receives the thread that runs the task.
    /// </summary>
    public delegate void ThreadHandler(Thread thread);

    /// <summary>
    /// Runs a task delegate, passing it a progress indicator, and returns the task's result.
    /// </summary>
    public interface ITaskExecutor : IDisposable
	{
		/// <summary>
		/// Executes a work that uses progress indicator.
		/// </summary>
		/// <param name="task">Task to be executed.</param>
		/// <param name="taskName">name of task to be displayed in progress-dialogs or console output.</param>
		/// <param name="canceled">true if task was canceled by user</param>
		/// <returns>Return value of the task.</returns>
		object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled);

		/// <summary>
		/// Executes a work that uses progress indicator.
		/// </summary>
		/// <param name="task">Task to be executed.</param>
		/// <param name="taskName">name of task to be displayed in progress-dialogs</param>
		/// <returns>Return value of the task.</returns>
		object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName);

		event ThreadHandler BeforeTaskStarted;
		event ThreadHandler AfterTaskFinished;
	}

	/// <summary>
	/// Thrown by a task to abandon its work. SimpleTaskExecutor returns null for it without
	/// logging.
	/// </summary>
	public class ProcessCancelledException : Exception
	{}
}
