/*
 * Runs a task synchronously on the calling thread with the do-nothing progress indicator, raising
 * BeforeTaskStarted before it and AfterTaskFinished after it, each with the current thread. Both
 * methods return the task's result, or null when the task throws; a ProcessCancelledException is
 * swallowed without logging, while any other exception is logged first.
 */
using System;
using System.Threading;
using System.Security;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.Progress
{
	public class SimpleTaskExecutor : ITaskExecutor, IDisposable
	{
        public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
        {
            // Stays false even when the task ends with ProcessCancelledException, since that catch
            // only returns null.
            canceled = false;

            if (BeforeTaskStarted != null)
                BeforeTaskStarted( Thread.CurrentThread );

            try
            {
                return task(NullProgressIndicator.INSTANCE);
            }
            catch(ProcessCancelledException)
            {
                return null;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return null;
            }
            finally
            {
                // Raised from finally so listeners see the task end even when it threw.
                if (AfterTaskFinished != null)
                    AfterTaskFinished( Thread.CurrentThread );
            }
        }

		public object ExecuteTaskNonCancelable(TaskWithProgress task, String taskName)
        {
            if (BeforeTaskStarted != null)
                BeforeTaskStarted( Thread.CurrentThread );

            try
            {
                return task(NullProgressIndicator.INSTANCE);
            }
            catch (ProcessCancelledException)
            {
                return null;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return null;
            }
            finally
            {
                if (AfterTaskFinished != null)
                    AfterTaskFinished( Thread.CurrentThread );
            }
        }

		public event ThreadHandler BeforeTaskStarted;
		public event ThreadHandler AfterTaskFinished;

        #region IDisposable Members

        public void Dispose()
        {}

        #endregion
    }
}
