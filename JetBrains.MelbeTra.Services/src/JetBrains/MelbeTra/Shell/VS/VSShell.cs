using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.Util;
using Microsoft.Win32;

namespace JetBrains.MelbeTra.Shell.VS
{
  /// <summary>
  /// The shell of the add-in inside Visual Studio (made by Shell.InitVSModel). Its components are
  /// listed in the embedded configuration VSShell.xml. Startup makes them, checks the licence
  /// (a refused licence throws LicenseCheckFailureException, on which Connect disconnects), then
  /// tells each component that the shell has started.
  /// </summary>
  public class VSShell : UIApplicationShell
  {
    private const string CONFIGURATION_RESOURCE = "VSShell.xml";
    /// <summary>
    /// The newer assemblies whose attributed components and action handlers the shell loads.
    /// </summary>
    private const string ASSEMBLIES_RESOURCE = "JetBrains.resources.AllAssemblies.xml";
    private const string PRODUCT_NAME = "MelbeTra";
    private const string ADDIN_GUID = "{A5EDD323-B991-4601-9E72-0E2D0E585C67}";

    private readonly ReaderWriterLock myLock = new ReaderWriterLock();
    private readonly Hashtable myWriteAccessThreads = new Hashtable();
    private bool myIsStarting;

    public VSShell() : base(new string[0], CreateDescriptor())
    {
    }

    public VSShell(ApplicationDescriptor descriptor) : base(new string[0], descriptor)
    {
    }

    private static ApplicationDescriptor CreateDescriptor()
    {
      ApplicationDescriptor descriptor = new ApplicationDescriptor(typeof (VSShell).Assembly, ASSEMBLIES_RESOURCE, null, PRODUCT_NAME, PRODUCT_NAME);
      descriptor.ProductName = PRODUCT_NAME;
      descriptor.FullProductName = PRODUCT_NAME + " add-in for Visual Studio";
      descriptor.ProductIcon = ResourceLoader.ProductIcon;
      descriptor.LicensePublicKey = VSLicenseData.PublicKey;
      descriptor.LicenseSupport = new VSLicenseSupport();
      return descriptor;
    }

    protected override string ComponentTag
    {
      get { return "ShellComponents"; }
    }

    public override ProgramConfigurations ProgramConfiguration
    {
      get { return ProgramConfigurations.VS_ADDIN; }
    }

    public override IWin32Window MainWindow
    {
      get
      {
        if (VSConnectivity.ApplicationObject == null)
          return null;
        return VSConnectivity.GetWindow(VSConnectivity.ApplicationObject.MainWindow) as IWin32Window;
      }
    }

    /// <summary>
    /// The components are made from the configuration; then the shell reads the saved settings, so
    /// each component finds its own when it is initialized, and adds the components that the loaded
    /// assemblies mark with the shell component attributes.
    /// </summary>
    public override void InitializeComponents()
    {
      LoadConfigurationFromXml(LoadConfiguration().DocumentElement, false);
      base.InitializeComponents();
    }

    private static XmlDocument LoadConfiguration()
    {
      XmlDocument document = new XmlDocument();
      using (Stream stream = ResourceLoader.GetFileAsStream(CONFIGURATION_RESOURCE))
        document.Load(stream);
      return document;
    }

    /// <summary>
    /// The first call runs the whole start (StartShell: components, licence check, then this method
    /// again); the inner call raises the start event and tells every component.
    /// </summary>
    public override void Startup()
    {
      if (!myIsStarting)
      {
        myIsStarting = true;
        try
        {
          Logger.LogMessage("VSShell: starting (components from " + CONFIGURATION_RESOURCE + ", then the licence check)");
          StartShell();
          Logger.LogMessage("VSShell: started");
        }
        catch (LicenseCheckFailureException e)
        {
          Logger.LogMessage("License check failed: " + e.Message);
          throw;
        }
        finally
        {
          myIsStarting = false;
        }
        return;
      }
      base.Startup();
      foreach (IComponent component in GetComponents())
      {
        // The older components each declare OnShellStartup as their own method.
        MethodInfo onShellStartup = component.GetType().GetMethod("OnShellStartup", Type.EmptyTypes);
        if (onShellStartup != null)
          onShellStartup.Invoke(component, null);
      }
    }

    /// <summary>
    /// Connect releases the shell when it disconnects (also after a refused licence, when StopShell
    /// never runs): what StartShell started stops here.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      Logger.LogMessage("VSShell: released");
      Logger.RemoveListener(LogEventsListener);
      Alarm.Terminate();
      Invocator.Terminate();
    }

    /// <summary>
    /// Called by the installer (Registrar /setupVS) with VSROOT, the host's registry version: the
    /// components that keep settings in the host's registry write their defaults there.
    /// </summary>
    public static void Register(Hashtable regInfo)
    {
      XmlElement configuration = (XmlElement) LoadConfiguration().DocumentElement.SelectSingleNode(ComponentUtil.CONFIGURATION_TAG);
      foreach (XmlElement componentElement in configuration.SelectNodes("ShellComponents/Component"))
      {
        Type implementation = ReflectionUtil.GetType((XmlElement) componentElement.SelectSingleNode("implementation"));
        XmlElement tag = (XmlElement) componentElement.SelectSingleNode("tag");
        if (implementation == null || tag == null || !typeof (IXmlRegistrable).IsAssignableFrom(implementation))
          continue;
        XmlElement element = (XmlElement) configuration.SelectSingleNode(tag.GetAttribute("name"));
        if (element == null)
          continue;
        IXmlRegistrable registrable = (IXmlRegistrable) Activator.CreateInstance(implementation, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] {null}, null);
        registrable.RegisterFromXml(element, regInfo);
      }
    }

    /// <summary>
    /// The host's per-user key, HKCU\Software\Microsoft\VisualStudio\VSROOT.
    /// </summary>
    public static RegistryKey GetHKCUKey(IDictionary regInfo)
    {
      return Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\VisualStudio\" + regInfo["VSROOT"]);
    }

    #region Modes

    public override bool IsTestShell
    {
      get { return false; }
    }

    public override bool IsInAutomationMode
    {
      get { return false; }
    }

    #endregion

    #region Locks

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
      myLock.AcquireReaderLock(Timeout.Infinite);
    }

    public override void AcquireWriteLock()
    {
      myLock.AcquireWriterLock(Timeout.Infinite);
    }

    public override void ReleaseReadLock()
    {
      myLock.ReleaseReaderLock();
    }

    public override void ReleaseWriteLock()
    {
      myLock.ReleaseWriterLock();
    }

    public override bool IsReadAccessAllowed
    {
      get { return myLock.IsReaderLockHeld || IsWriteAccessAllowed; }
    }

    public override bool IsWriteAccessAllowed
    {
      get { return myLock.IsWriterLockHeld || myWriteAccessThreads.ContainsKey(Thread.CurrentThread); }
    }

    public override void AssertReadAccessAllowed()
    {
      Logger.Assert(IsReadAccessAllowed, "Read access is not allowed");
    }

    public override void AssertWriteAccessAllowed()
    {
      Logger.Assert(IsWriteAccessAllowed, "Write access is not allowed");
    }

    #endregion

    #region Licence

    /// <summary>
    /// The add-in's licence: a user key checked against the product's public keys, an evaluation
    /// period kept in the registry, or a licence server.
    /// </summary>
    private class VSLicenseSupport : LicenseSupport
    {
      public override string DefaultLicensePublicKey
      {
        get { return VSLicenseData.PublicKey; }
      }

      public override string ProductGuid
      {
        get { return ADDIN_GUID; }
      }

      public override int AppVersion
      {
        get { return Shell.GetCoreVersion().Major; }
      }

      public override int ProductId
      {
        get { return 0; }
      }

      public override string ProductFamily
      {
        get { return PRODUCT_NAME; }
      }
    }

    private class VSLicenseData : MelbeTraLicenseData
    {
      private VSLicenseData() : base(null, null, null, null)
      {
      }

      public static string PublicKey
      {
        get { return MelbeTra30CSPublicKey; }
      }
    }

    #endregion
  }
}
