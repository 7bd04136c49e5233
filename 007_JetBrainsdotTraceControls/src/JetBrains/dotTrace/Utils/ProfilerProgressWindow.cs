using JetBrains.MelbeTra.Shell.Progress;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.dotTrace.Utils
{
  /// <summary>
  /// Runs a profiler task under the core's progress window (shown at once, or after a while when the appearance is
  /// delayed). In a test shell, which has no application window, the task runs without one.
  /// </summary>
  public class ProfilerProgressWindow
  {
    private readonly bool myDelayAppearance;

    public ProfilerProgressWindow(bool delayAppearance)
    {
      myDelayAppearance = delayAppearance;
    }

    public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName)
    {
      if (MelbeTraShell.Instance == null || MelbeTraShell.Instance.IsTestShell)
        return new SimpleTaskExecutor().ExecuteTaskNonCancelable(task, taskName);
      using (ProgressWindow window = new ProgressWindow(myDelayAppearance))
        return window.ExecuteTaskNonCancelable(task, taskName);
    }
  }
}
