/*
 * Describes one product to the shell. The readonly fields are fixed at construction and say where
 * the assembly list resource comes from and where settings and registry data live. The public
 * mutable fields (product names, icon, license key and URLs, exception submitter, license support,
 * menu path) are set by the caller after construction.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System.Reflection;
  using System.Drawing;

  using JetBrains.ExceptionReport;
  using JetBrains.MelbeTra.Shell.License;

  public class ApplicationDescriptor
  {
    public readonly Assembly ConfigurationAssembly;
    public readonly string AssembliesListResourceName;
    public readonly string AssembliesConfiguration;
    public readonly string SettingsFolderName;
    public readonly string RegistryProductName;

    public string ProductName;
    public string FullProductName;
    public Icon ProductIcon;
    public string LicensePublicKey;
    public string EvaluationURL;
    public string BuyURL;
    public IExceptionSubmitter ExceptionSubmitter;
    public ILicenseSupport LicenseSupport;
    public string[] MenuPathToCheckForFastMenuInitialization;

    /// <summary>
    /// Shorthand for a descriptor with no configuration filter, settings folder or registry product
    /// name; those readonly fields stay null.
    /// </summary>
    public ApplicationDescriptor( Assembly configurationAssembly, string assembliesListResourceName )
      : this( configurationAssembly, assembliesListResourceName, null, null, null )
    {
    }

    /// <summary>
    /// Starts true, while the other mutable fields start unset.
    /// </summary>
    public bool DoCheckLicenseReuseOverNetwork = true;

    /// <summary>
    /// License dialogs show in the taskbar (and stay on top) when the product has no main window of
    /// its own to own them.
    /// </summary>
    public bool ShowLicenseWindowsInTaskbar;

    public ApplicationDescriptor( Assembly configurationAssembly, string assembliesListResourceName, string assembliesConfiguration, string settingsFolderName, string registryProductName )
    {
      ConfigurationAssembly = configurationAssembly;
      AssembliesListResourceName = assembliesListResourceName;
      AssembliesConfiguration = assembliesConfiguration;
      SettingsFolderName = settingsFolderName;
      RegistryProductName = registryProductName;
    }
  }
}
