using JetBrains.MelbeTra.Shell.VS;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// The status line of the host window. Without a host (a test shell) the text is only kept.
  /// </summary>
  public class StatusBar
  {
    private static readonly StatusBar ourInstance = new StatusBar();
    private string myText = string.Empty;

    private StatusBar()
    {}

    public static StatusBar GetInstance()
    {
      return ourInstance;
    }

    private static EnvDTE.StatusBar HostStatusBar
    {
      get { return VSConnectivity.ApplicationObject == null ? null : VSConnectivity.ApplicationObject.StatusBar; }
    }

    public string GetText()
    {
      EnvDTE.StatusBar statusBar = HostStatusBar;
      return statusBar == null ? myText : statusBar.Text;
    }

    public void SetText(string text)
    {
      SetText(text, false);
    }

    /// <summary>
    /// The text is shown highlighted until the next text replaces it.
    /// </summary>
    public void SetEmphasizedText(string text)
    {
      SetText(text, true);
    }

    private void SetText(string text, bool emphasized)
    {
      myText = text;
      EnvDTE.StatusBar statusBar = HostStatusBar;
      if (statusBar == null)
        return;
      statusBar.Text = text;
      statusBar.Highlight(emphasized);
    }

    public void Clear()
    {
      myText = string.Empty;
      EnvDTE.StatusBar statusBar = HostStatusBar;
      if (statusBar != null)
        statusBar.Clear();
    }
  }
}
