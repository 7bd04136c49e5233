/*
 * Runs a task synchronously on the calling thread and passes it NullProgressIndicator.INSTANCE, so
 * no progress is shown and the task is never canceled. BeforeTaskStarted and AfterTaskFinished are
 * raised with the current thread around the call. Both execute methods return null.
 */
using System;
using System.Threading;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Progress
{
	/// <summary>
	/// This implementation executes task in the current thread and does not display UI window.
	/// </summary>
	public class SimpleTaskExecutor : ITaskExecutor, IDisposable
	{
		public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
		{
			canceled = false;
			if (BeforeTaskStarted != null)
			{
				BeforeTaskStarted(Thread.CurrentThread);
			}
			// There is no try/finally, so if the task throws, AfterTaskFinished is not raised.
			task( NullProgressIndicator.INSTANCE );
			if (AfterTaskFinished != null)
			{
				AfterTaskFinished(Thread.CurrentThread);
			}
			return null;
		}

		public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
		{
			if (BeforeTaskStarted != null)
			{
				BeforeTaskStarted(Thread.CurrentThread);
			}
			task( NullProgressIndicator.INSTANCE );
			if (AfterTaskFinished != null)
			{
				AfterTaskFinished(Thread.CurrentThread);
			}
			return null;
		}

		public event ThreadHandler BeforeTaskStarted;
		public event ThreadHandler AfterTaskFinished;
        public void Dispose() { }
	}
}
