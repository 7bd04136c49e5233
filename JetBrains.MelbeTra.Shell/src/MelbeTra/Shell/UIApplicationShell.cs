namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Windows.Forms;

  using JetBrains.MelbeTra.Shell.PluginSupport;
  using JetBrains.MelbeTra.Util;
  using JetBrains.UI.Shell;

  /// <summary>
  /// The shell of a product with a window: it starts from its ApplicationDescriptor, checks the
  /// license after the components are made (LicenseCheckComponent; a refused license throws
  /// LicenseCheckFailureException out of StartShell), and reports logged exceptions to the user.
  /// </summary>
  public abstract class UIApplicationShell : ShellBase
  {
    private readonly ApplicationDescriptor myDescriptor;
    private readonly ILogEventListener myLogEventsListener = new MyLogEventsListener();
    private LicenseCheckComponent myLicenseCheckComponent;

    protected UIApplicationShell(string[] args, ApplicationDescriptor descriptor)
      : base(new CommandLine(args), descriptor.ConfigurationAssembly, descriptor.AssembliesListResourceName, descriptor.AssembliesConfiguration, descriptor.SettingsFolderName)
    {
      myDescriptor = descriptor;
    }

    public static UIApplicationShell Instance
    {
      get { return (UIApplicationShell) Shell.Instance; }
    }

    public ApplicationDescriptor Descriptor
    {
      get { return myDescriptor; }
    }

    public abstract IWin32Window MainWindow { get; }

    /// <summary>
    /// True on the first start after an install that asks for one-time setup; a shell whose installer
    /// asks for it says so.
    /// </summary>
    public virtual bool IsOneTimeInitializationRequired
    {
      get { return false; }
    }

    public virtual string InstallPath
    {
      get { return Path.GetDirectoryName(myDescriptor.ConfigurationAssembly.Location); }
    }

    public ILogEventListener LogEventsListener
    {
      get { return myLogEventsListener; }
    }

    #region Start and stop

    /// <summary>
    /// Runs on the UI thread: the Invocator and the Alarm timer start here.
    /// </summary>
    public virtual void StartShell()
    {
      Invocator.Initialize();
      Alarm.Init();
      Logger.AppendListener(myLogEventsListener);
      InitializeComponents();
      myLicenseCheckComponent = new LicenseCheckComponent(this);
      myLicenseCheckComponent.CheckLicense();
      PluginManager plugins = (PluginManager) GetComponent(typeof (PluginManager));
      if (plugins != null)
        plugins.LoadPlugins();
      Startup();
    }

    /// <summary>
    /// Saves the settings and releases the license and the components; the program ends with the
    /// message loop.
    /// </summary>
    public virtual void StopShell()
    {
      Shutdown();
      if (myLicenseCheckComponent != null)
        myLicenseCheckComponent.Shutdown();
      WriteToXml();
      Dispose();
      Logger.RemoveListener(myLogEventsListener);
      Alarm.Terminate();
      Invocator.Terminate();
      Application.Exit();
    }

    #endregion

    #region License

    /// <summary>
    /// True unless the user cancelled the license dialog.
    /// </summary>
    public bool EnterLicense(bool isInformational)
    {
      return EnterLicense(isInformational, null) != LicenseCheckComponent.EnterLicenseResult.CANCELLED;
    }

    public LicenseCheckComponent.EnterLicenseResult EnterLicense(bool isInformational, string reason)
    {
      return myLicenseCheckComponent.EnterLicense(isInformational, reason);
    }

    public void OnLicenseChanged()
    {
      myLicenseCheckComponent.OnLicenseChanged();
    }

    public void Buy()
    {
      OpenUrl(myDescriptor.BuyURL);
    }

    #endregion

    #region Feedback

    /// <summary>
    /// The page where users leave feedback; products with a form of their own override it.
    /// </summary>
    public virtual string SubmitFeedbackUrl
    {
      get { return myDescriptor.EvaluationURL; }
    }

    public void SubmitFeedback()
    {
      OpenUrl(SubmitFeedbackUrl);
    }

    /// <summary>
    /// Asked once during the evaluation, after daysGone days of use.
    /// </summary>
    public void RequestFeedback(int daysGone)
    {
      string message = string.Format("You have been evaluating {0} for {1} days. Would you like to tell us what you think of it?", myDescriptor.ProductName, daysGone);
      if (MessageBox.Show(MainWindow, message, myDescriptor.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        SubmitFeedback();
    }

    #endregion

    /// <summary>
    /// The exception handler products give their exception submitter: the report cannot be sent
    /// from here, so the user is shown the exception.
    /// </summary>
    public static void OnExceptionJira(UIApplicationShell shell, Exception e)
    {
      MessageBox.Show(shell.MainWindow, e.ToString(), shell.Descriptor.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private static void OpenUrl(string url)
    {
      if (url == null || url.Length == 0)
        return;
      try
      {
        Process.Start(url);
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
    }

    private class MyLogEventsListener : ILogEventListener
    {
      public void OnException(Exception e)
      {
        OnExceptionJira(Instance, e);
      }

      public void OnError(string error)
      {
      }

      public void OnMessage(string message)
      {
      }
    }
  }
}
