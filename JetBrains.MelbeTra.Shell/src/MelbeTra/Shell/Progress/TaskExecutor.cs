using System;

namespace JetBrains.MelbeTra.Shell.Progress
{
#if false // repeat of ThreadHandler: the built copy is ITaskExecutor.cs
  /// <summary>
  /// A ThreadHandler delegate type is a method that takes a Thread as an arguement and returns no value.
  /// </summary>
  public delegate void ThreadHandler(System.Threading.Thread thread);
#endif

  public delegate object TaskWithProgress(IProgressIndicator progress);

#if false // repeat of ITaskExecutor: the built copy is ITaskExecutor.cs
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
#endif
}
