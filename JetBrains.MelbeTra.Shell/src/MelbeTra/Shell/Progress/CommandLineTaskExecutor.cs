/*
 * Runs a task synchronously on the calling thread with a new console progress indicator named
 * after the task; the cancelable variant forwards to the non-cancelable one and always reports
 * canceled as false.
 */
using System;

namespace JetBrains.MelbeTra.Shell.Progress
{
	public class CommandLineTaskExecutor : ITaskExecutor
	{
        #region ITaskExecutor Members

        public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
        {
            object result = ExecuteTaskNonCancelable(task, taskName);
            canceled = false;
            return result;
        }

        public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
        {
            return task(new CommandLineProgressIndicator(taskName));
        }

        public event ThreadHandler BeforeTaskStarted;
        public event ThreadHandler AfterTaskFinished;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {}

        #endregion
    }
}
