/*
 * Runs each task synchronously on the UI thread through the base TaskHelper, showing the window at
 * once because appearance isn't delayed; progress updates then pump messages through DoEvents.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.Progress
{
    public class SyncProgressWindow : ProgressWindow
    {
        public SyncProgressWindow()
            : base(false)
        {}

        public override object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled)
        {
            TaskHelper taskHelper = new TaskHelper(this, task);
            return ExecuteTask(taskHelper, taskName, true, out canceled);
        }

        public override object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
        {
            bool canceled;
            TaskHelper taskHelper = new TaskHelper(this, task);
            // Unlike the base version, canceled is not asserted here.
            return ExecuteTask(taskHelper, taskName, false, out canceled);
        }
    }
}
