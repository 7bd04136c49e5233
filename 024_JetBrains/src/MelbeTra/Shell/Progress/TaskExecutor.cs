using System;

namespace JetBrains.MelbeTra.Shell.Progress
{
  /// <summary>
  /// A ThreadHandler delegate type is a method that takes a Thread as an arguement and returns no value.
  /// </summary>
  public delegate void ThreadHandler(System.Threading.Thread thread);

  public delegate object TaskWithProgress(IProgressIndicator progress);

  public interface ITaskExecutor : IDisposable
  {
    /// <summary>
    /// The result is whatever the task delegate returns; canceled reports whether the user stopped
    /// it.
    /// </summary>
    object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled);
    object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName);
    /// <summary>
    /// Both events receive the thread that runs the task.
    /// </summary>
    event ThreadHandler BeforeTaskStarted; 
    event ThreadHandler AfterTaskFinished;
  }
}
