namespace JetBrains.MelbeTra.Shell
{
  using System.Collections;
  using System.IO;
  using System.Threading;
  using System.Xml;

  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Editor.Test;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.ProjectModel.Test;
  using JetBrains.MelbeTra.Util;

  /// <summary>
  /// The shell of a product that runs by itself, with no host (ProgramConfigurations.STANDALONE),
  /// as a command-line tool: it starts as it is made (UIApplicationShell.StartShell, the licence
  /// check included) and does its work on the thread that made it. With no host to hold the
  /// solutions, the engine's own project and document managers read them from their files; the
  /// engine's other components are listed in the configuration StandaloneShell.xml.
  /// </summary>
  public abstract class StandaloneApplicationShell : UIApplicationShell
  {
    /// <summary>
    /// One lock for reading and writing, which the thread that holds it may take again: the
    /// program writes the trees it reads.
    /// </summary>
    private readonly object myLock = new object();
    private readonly Hashtable myWriteAccessThreads = Hashtable.Synchronized(new Hashtable());
    /// <summary>
    /// The program's own thread, which may always read.
    /// </summary>
    private readonly Thread myThread = Thread.CurrentThread;
    private TestProjectManager myProjectManager;
    private IDocumentManager myDocumentManager;

    protected StandaloneApplicationShell(string[] args, ApplicationDescriptor descriptor)
      : base(args, descriptor)
    {
      StartShell();
    }

    protected override string ComponentTag
    {
      get { return "ShellComponents"; }
    }

    public override void InitializeComponents()
    {
      XmlDocument configuration = new XmlDocument();
      using (Stream stream = JetBrains.MelbeTra.Resources.ResourceLoader.GetFileAsStream("StandaloneShell.xml"))
        configuration.Load(stream);
      LoadConfigurationFromXml(configuration.DocumentElement, false);
      base.InitializeComponents();
    }

    public override IProjectManager ProjectManager
    {
      get
      {
        if (myProjectManager == null)
          myProjectManager = new TestProjectManager(this);
        return myProjectManager;
      }
    }

    public override IDocumentManager DocumentManager
    {
      get
      {
        if (myDocumentManager == null)
          myDocumentManager = new TestDocumentManager();
        return myDocumentManager;
      }
    }

    public override bool IsTestShell
    {
      get { return false; }
    }

    public override bool IsInAutomationMode
    {
      get { return false; }
    }

    public override void GrantWriteAccess(Thread thread)
    {
      myWriteAccessThreads[thread] = thread;
    }

    public override void RevokeWriteAccess(Thread thread)
    {
      myWriteAccessThreads.Remove(thread);
    }

    public override void AcquireReadLock()
    {
      Monitor.Enter(myLock);
    }

    public override void AcquireWriteLock()
    {
      Monitor.Enter(myLock);
    }

    public override void ReleaseReadLock()
    {
      Monitor.Exit(myLock);
    }

    public override void ReleaseWriteLock()
    {
      Monitor.Exit(myLock);
    }

    public override bool IsReadAccessAllowed
    {
      get { return Thread.CurrentThread == myThread || IsWriteAccessAllowed; }
    }

    public override bool IsWriteAccessAllowed
    {
      get { return Monitor.IsEntered(myLock) || myWriteAccessThreads.ContainsKey(Thread.CurrentThread); }
    }

    public override void AssertReadAccessAllowed()
    {
      Logger.Assert(IsReadAccessAllowed, "Read access is not allowed");
    }

    public override void AssertWriteAccessAllowed()
    {
      Logger.Assert(IsWriteAccessAllowed, "Write access is not allowed");
    }
  }
}
