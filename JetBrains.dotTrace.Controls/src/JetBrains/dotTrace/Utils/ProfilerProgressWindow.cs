using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Utils
{
  /// <summary>
  /// Runs a profiler task under the core's progress window (shown at once, or after a while when the appearance is
  /// delayed).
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
      using (ProgressWindow window = new ProgressWindow(myDelayAppearance))
        return window.ExecuteTaskNonCancelable(task, taskName);
    }
  }
}
