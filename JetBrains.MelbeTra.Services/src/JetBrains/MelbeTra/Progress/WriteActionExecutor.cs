/*
 * Wraps another task executor so that each task it runs holds write access on its thread. It
 * handles the wrapped executor's BeforeTaskStarted and AfterTaskFinished, granting access before
 * and revoking it after, and raises its own events inside that span.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.Progress 
{
	public class WriteActionExecutor: ITaskExecutor
	{
		private ITaskExecutor myTaskExecutor = null;

		public WriteActionExecutor(ITaskExecutor taskExecutor)
		{
			myTaskExecutor = taskExecutor;

			myTaskExecutor.BeforeTaskStarted += new ThreadHandler(OnBeforeTaskStarted);
			myTaskExecutor.AfterTaskFinished += new ThreadHandler(OnAfterTaskFinished);
		}
		
		public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
		{
			return myTaskExecutor.ExecuteTask(task, taskName, out canceled);
		}

		public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
		{
			return myTaskExecutor.ExecuteTaskNonCancelable(task, taskName);
		}

		public event ThreadHandler BeforeTaskStarted;

		public event ThreadHandler AfterTaskFinished;

		private void OnBeforeTaskStarted(Thread thread)
		{
			// Shell.Instance not null: if it is, the TaskExecutor shoudln't exist
			Shell.Shell.Instance.GrantWriteAccess(thread);

			if (BeforeTaskStarted != null)
			{
				BeforeTaskStarted(thread);
			}
		}

		/// <summary>
		/// Own handlers run first, while the thread still has write access; revoking comes last,
		/// mirroring OnBeforeTaskStarted.
		/// </summary>
		private void OnAfterTaskFinished(Thread thread)
		{
			if (AfterTaskFinished != null)
			{
				AfterTaskFinished(thread);
			}

			// Shell.Instance not null: if it is, the TaskExecutor shoudln't exist
			Shell.Shell.Instance.RevokeWriteAccess(thread);
		}

		/// <summary>
		/// The wrapped executor is owned: disposing this disposes it too.
		/// </summary>
		public void Dispose()
		{
			if (myTaskExecutor != null)
			{
				myTaskExecutor.Dispose();
			}
		}
	}
}
