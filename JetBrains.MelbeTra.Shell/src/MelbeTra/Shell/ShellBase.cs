namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.IO;
  using System.Reflection;
  using System.Threading;
  using System.Xml;

  using JetBrains.MelbeTra.Component;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.UI;
  using JetBrains.MelbeTra.Util;

  /// <summary>
  /// Base of the shells a program starts (TestShell, FrameworkReaderShell, UIApplicationShell). The
  /// shell is Shell.Instance from its construction on. Its components are either set by the
  /// subclass, or found by the shell component attributes in the assemblies the AssemblyManager
  /// loads from the configuration assembly's list, when the subclass calls InitializeComponents.
  /// </summary>
  public abstract class ShellBase : ComponentContainer, IShell
  {
    private const string SETTINGS_FILE_NAME = "GlobalSettings.xml";

    private readonly ICommandLine myCommandLine;
    private readonly AssemblyManager myAssemblyManager;
    private readonly string mySettingsFolderName;
    private Thread myWriteLockReceiver;

    public event StartupEventHandler StartupEvent;
    public event ShutdownEventHandler ShutdownEvent;
    public event BeforeAcquiringWriteLockEventHandler BeforeAcquiringWriteLock;

    /// <summary>
    /// For shells whose subclass sets its components itself; assemblies with attributed components
    /// are loaded only through LoadAssemblies.
    /// </summary>
    protected ShellBase()
      : base(typeof (ShellBase).Assembly)
    {
      Shell.SetInstance(this);
      myAssemblyManager = new AssemblyManager(typeof (ShellBase).Assembly, null, null);
    }

    /// <summary>
    /// A null assembliesConfiguration loads every listed assembly; an empty settingsFolderName
    /// keeps no user settings.
    /// </summary>
    protected ShellBase(ICommandLine commandLine, Assembly configurationAssembly, string assembliesListResourceName, string assembliesConfiguration, string settingsFolderName)
      : base(configurationAssembly)
    {
      Shell.SetInstance(this);
      myCommandLine = commandLine;
      mySettingsFolderName = settingsFolderName;
      myAssemblyManager = new AssemblyManager(configurationAssembly, assembliesListResourceName, assembliesConfiguration);
    }

    protected override Type InterfaceAttributeType
    {
      get { return typeof (ShellComponentInterfaceAttribute); }
    }

    protected override Type ImplementationAttributeType
    {
      get { return typeof (ShellComponentImplementationAttribute); }
    }

    protected override Type ExactContainerInterfaceType
    {
      get { return typeof (IShell); }
    }

    /// <summary>
    /// Saved settings are read before the components are made, so each reads its own on Init.
    /// </summary>
    public override void InitializeComponents()
    {
      ReadSettings();
      base.InitializeComponents();
    }

    /// <summary>
    /// Takes the saved settings of the components from the user settings folder, if there are any.
    /// </summary>
    protected void ReadSettings()
    {
      string path = SettingsFilePath;
      if (path != null && File.Exists(path))
      {
        try
        {
          XmlDocument document = new XmlDocument();
          document.Load(path);
          LoadExternalizedDocument(document, myComponentToExternalizedDataMap);
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }
    }

    /// <summary>
    /// Writes the settings of every XML-externalizable component to the user settings folder;
    /// without one nothing is written.
    /// </summary>
    public override void WriteToXml()
    {
      string path = SettingsFilePath;
      if (path == null)
        return;
      XmlDocument document = new XmlDocument();
      WriteToXml(document, null);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      document.Save(path);
    }

    private string SettingsFilePath
    {
      get
      {
        string folder = UserSettingsFolderPath;
        return folder == null ? null : Path.Combine(folder, SETTINGS_FILE_NAME);
      }
    }

    public virtual string UserSettingsFolderPath
    {
      get
      {
        if (mySettingsFolderName == null || mySettingsFolderName.Length == 0)
          return null;
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JetBrains"), mySettingsFolderName);
      }
    }

    public ICommandLine CommandLine
    {
      get { return myCommandLine; }
    }

    #region Components the older engine asks the shell for

    public virtual IProjectManager ProjectManager
    {
      get { return (IProjectManager) GetComponent(typeof (IProjectManager)); }
    }

    public virtual IEditorManager EditorManager
    {
      get { return (IEditorManager) GetComponent(typeof (IEditorManager)); }
    }

    public virtual IDocumentManager DocumentManager
    {
      get { return (IDocumentManager) GetComponent(typeof (IDocumentManager)); }
    }

    public virtual IModelIconsManager ModelIconsManager
    {
      get { return (IModelIconsManager) GetComponent(typeof (IModelIconsManager)); }
    }

    #endregion

    #region Life cycle

    public virtual void Startup()
    {
      if (StartupEvent != null)
        StartupEvent();
    }

    public virtual void Shutdown()
    {
      if (ShutdownEvent != null)
        ShutdownEvent();
    }

    #endregion

    #region Assemblies

    public void RegisterTypeLoadingHandler(ITypeLoadingHandler handler)
    {
      myAssemblyManager.RegisterTypeLoadingHandler(handler);
    }

    public void UnregisterTypeLoadingHandler(ITypeLoadingHandler handler)
    {
      myAssemblyManager.UnregisterTypeLoadingHandler(handler);
    }

    public virtual void LoadAssemblies(params Assembly[] assemblies)
    {
      myAssemblyManager.LoadAssemblies(assemblies);
    }

    public void UnloadAssemblies(params Assembly[] assemblies)
    {
      myAssemblyManager.UnloadAssemblies(assemblies);
    }

    #endregion

    #region Modes

    public virtual ProgramConfigurations ProgramConfiguration
    {
      get { return IsTestShell ? ProgramConfigurations.TEST : ProgramConfigurations.STANDALONE; }
    }

    public abstract bool IsTestShell { get; }
    public abstract bool IsInAutomationMode { get; }

    public virtual bool IsInternalMode
    {
      get { return false; }
    }

    public virtual bool IsInInternalMode
    {
      get { return IsInternalMode; }
    }

    #endregion

    #region Locks

    public abstract void GrantWriteAccess(Thread thread);
    public abstract void RevokeWriteAccess(Thread thread);
    public abstract void AcquireReadLock();
    public abstract void AcquireWriteLock();
    public abstract void ReleaseReadLock();
    public abstract void ReleaseWriteLock();
    public abstract bool IsReadAccessAllowed { get; }
    public abstract bool IsWriteAccessAllowed { get; }
    public abstract void AssertReadAccessAllowed();
    public abstract void AssertWriteAccessAllowed();

    public virtual bool IsReadLockHeld
    {
      get { return IsReadAccessAllowed; }
    }

    public virtual bool IsWriteLockHeld
    {
      get { return IsWriteAccessAllowed; }
    }

    /// <summary>
    /// Lets another thread write while this one waits for it (the progress window's task thread).
    /// </summary>
    public virtual void TransferWriteLock(Thread anotherThread)
    {
      myWriteLockReceiver = anotherThread;
      GrantWriteAccess(anotherThread);
    }

    public virtual void RestoreWriteLock()
    {
      if (myWriteLockReceiver != null)
        RevokeWriteAccess(myWriteLockReceiver);
      myWriteLockReceiver = null;
    }

    public virtual void InvokeReentrantSafe(Action action)
    {
      action();
    }

    #endregion
  }
}
