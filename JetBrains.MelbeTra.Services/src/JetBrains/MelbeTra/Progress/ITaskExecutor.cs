/*
 * Runs a task that reports to a progress indicator and returns its result object, either
 * cancelable, with a canceled flag passed out, or not cancelable. Events carry the thread before a
 * task starts and after it finishes.
 */
using System;
using System.Threading;

namespace JetBrains.MelbeTra.Progress
{
	public interface ITaskExecutor : IDisposable
	{
		object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled);
		object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName);
		
		event ThreadHandler BeforeTaskStarted;
		event ThreadHandler AfterTaskFinished;
	}

	public delegate object TaskWithProgress(IProgressIndicator progress);
	public delegate void ThreadHandler(Thread thread);
	
}
