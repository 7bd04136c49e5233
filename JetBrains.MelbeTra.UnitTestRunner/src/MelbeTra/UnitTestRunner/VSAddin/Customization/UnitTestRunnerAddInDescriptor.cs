/*
 * Supplies the add-in host with product settings. These are an application descriptor carrying
 * product names, the embedded assembly-list resource, license support, the license public key and
 * an exception submitter, plus COM identity and prefix values. The install date used for licensing
 * is read from the current-user registry first and the machine-wide registry second. It falls back
 * to DateTime.MinValue when neither has one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using JetBrains.ExceptionReport;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.VSAddin;
using JetBrains.VSAddin.Customization;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Customization
{
  public class UnitTestRunnerAddInDescriptor : IAddInDescriptor
  {
    /// <summary>
    /// Manifest resource name used both for the descriptor and by AllAssembliesXml, so it must
    /// match the embedded resource exactly.
    /// </summary>
    private const string ALL_ASSEMBLIES_XML =
      "JetBrains.MelbeTra.UnitTestRunner.VSAddin.resources.config.AllAssemblies.xml";

    public ApplicationDescriptor InitApplicationDescriptor(ICommandLine cmd)
    {
      var descriptor = new ApplicationDescriptor(GetType().Assembly, ALL_ASSEMBLIES_XML,
        "MelbeTraUnitRun", "MelbeTraUnitRun", "MelbeTraUnitRun") {
          ProductName = "MelbeTra UnitRun",
          FullProductName = "MelbeTra Unit Test Runner",
        };
      var installDate = GetInstallDate(descriptor, Registry.CurrentUser);
      // MinValue means the current-user hive had no date; only then is the local-machine hive
      // tried.
      if (installDate == DateTime.MinValue)
      {
        installDate = GetInstallDate(descriptor, Registry.LocalMachine);
      }
      // A MinValue install date makes the grace period in the license support count as long over.
      descriptor.LicenseSupport = new UnitTestRunnerLicenseSupport(installDate);
      descriptor.LicensePublicKey = "2204834727457009305961901136479390251258908326440161457741";
      descriptor.ExceptionSubmitter = new JiraExceptionSubmitter("RSRP", "MelbeTra",
                                                                 UIApplicationShell.OnExceptionJira);
      return descriptor;
    }

    private static DateTime GetInstallDate(ApplicationDescriptor descriptor, RegistryKey rootKey)
    {
      string regPath = @"SOFTWARE\JetBrains\" + descriptor.RegistryProductName + @"\";
      RegistryKey regKey = rootKey.OpenSubKey(regPath);
      if (regKey == null)
      {
        return DateTime.MinValue;
      }
      // A non-string value makes this cast throw, and DateTime.Parse throws on text it cannot read
      // in the current culture; both propagate out of InitApplicationDescriptor.
      string dateString = (string) regKey.GetValue("InstallDate", null);
      if (dateString != null)
      {
        return DateTime.Parse(dateString);
      }
      return DateTime.MinValue;
    }

    public Type AddInPackage
    {
      get { return typeof(UnitTestRunnerPkg); }
    }

    public Stream RegistryAssembyXml
    {
      get
      {
        // No registry XML stream is supplied.
        return null;
      }
    }

    public Stream AllAssembliesXml
    {
      get
      {
        return GetType().Assembly.GetManifestResourceStream(ALL_ASSEMBLIES_XML);
      }
    }

    public Assembly[] ComContainingAssemblies
    {
      get { return new[] {typeof (AbstractAddIn).Assembly, GetType().Assembly}; }
    }

    public string AddInProgId
    {
      get
      {
        ProgIdAttribute[] progIdAttributes = (ProgIdAttribute[]) typeof(UnitTestRunnerAddIn).
          GetCustomAttributes(typeof(ProgIdAttribute), false);
        // Index 0 relies on the ProgId attribute on UnitTestRunnerAddIn, which yields
        // "UnitTestRunnerAddIn".
        return progIdAttributes[0].Value;
      }
    }

    public Guid AddInGuid
    {
      get
      {
        // Type.GUID returns the value of the add-in's Guid attribute.
        return typeof(UnitTestRunnerAddIn).GUID;
      }
    }

    public Guid VSHighlightingDescriptorGuid
    {
      get
      {
        return typeof (VSHighlightingHelperImpl).GUID;
      }
    }
    
    public string VSHighlighterPrefix
    {
      get
      {
        return "MelbeTraUnitRun";
      }
    }
    
    public string CommandLinePrefix
    {
      get
      {
        return "MelbeTraUnitRun";
      }
    }

    public string PackageVersion
    {
      get
      {
        // Version of the package type's assembly, in dotted form.
        return this.AddInPackage.Assembly.GetName().Version.ToString();
      }
    }

    public string VSRegistryKeysPrefix
    {
      get { return "MelbeTraTestRunner"; }
    }
  }
}
