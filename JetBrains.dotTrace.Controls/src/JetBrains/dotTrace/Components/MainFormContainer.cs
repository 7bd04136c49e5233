using System;
using System.Windows.Forms;

namespace JetBrains.dotTrace.Components
{
  /// <summary>
  /// The parts of the profiler's main form that the views reach: its status bar.
  /// </summary>
  public class MainFormContainer
  {
    private static readonly MainFormContainer ourInstance = new MainFormContainer();
    private readonly ProfilerStatusBar myStatusBar = new ProfilerStatusBar();

    public static MainFormContainer Instance
    {
      get { return ourInstance; }
    }

    public ProfilerStatusBar StatusBar
    {
      get { return myStatusBar; }
    }
  }

  /// <summary>
  /// Shows the status of the current view, read again twice a second (a view tells no change).
  /// </summary>
  public class ProfilerStatusBar : StatusBar
  {
    private IStatusProvider myStatusProvider;
    private readonly Timer myTimer = new Timer();

    public ProfilerStatusBar()
    {
      Dock = DockStyle.Bottom;
      myTimer.Interval = 500;
      myTimer.Tick += delegate { UpdateStatus(); };
    }

    public IStatusProvider StatusProvider
    {
      get { return myStatusProvider; }
      set
      {
        myStatusProvider = value;
        myTimer.Enabled = value != null;
        UpdateStatus();
      }
    }

    public void UpdateStatus()
    {
      Text = myStatusProvider == null ? "" : myStatusProvider.Status;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        myTimer.Dispose();
      base.Dispose(disposing);
    }
  }
}
