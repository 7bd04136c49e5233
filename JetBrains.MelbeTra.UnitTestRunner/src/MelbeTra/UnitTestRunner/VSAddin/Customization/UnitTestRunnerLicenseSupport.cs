/*
 * Sets the licensing policy for the runner. It decides when a license must be checked, reports
 * product identity values, and asks the user for a key through RegistrationForm. A check is
 * required once one-time initialization is pending or the grace period after installation has
 * passed.
 */
using System;
using JetBrains.License;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Customization
{
  public class UnitTestRunnerLicenseSupport : LicenseSupport
  {
    private const int REGISTRATION_FREE_PERIOD = 30;

    private readonly DateTime myInstallDate;

    public UnitTestRunnerLicenseSupport(DateTime installDate)
    {
      myInstallDate = installDate;
    }

    public override bool GetNeedToCheckLicense(UIApplicationShell shell)
    {
      // Counts whole days: an install 31 days ago gives 31 > 30 and a check, while 30 days does
      // not. A MinValue install date always exceeds the period.
      return shell.IsOneTimeInitializationRequired ||
        (DateTime.Now - myInstallDate).Days > REGISTRATION_FREE_PERIOD;
    }

    /// <summary>
    /// The key the descriptor names, the one the registration form checks against.
    /// </summary>
    public override string DefaultLicensePublicKey
    {
      get { return Descriptor.LicensePublicKey; }
    }

    public override string ProductGuid
    {
      // The "B" format wraps the GUID in braces before upper-casing.
      get { return typeof(UnitTestRunnerAddIn).GUID.ToString("B").ToUpper(); }
    }

    public override int AppVersion
    {
      get { return GetType().Assembly.GetName().Version.Major; }
    }

    public override int ProductId
    {
      get { return 0; }
    }

    public override string ProductFamily
    {
      get { return Descriptor.RegistryProductName; }
    }

    public override LicenseData RequestLicenceFromUser()
    {
      // The form is disposed after its results are read; its accepted license types stay at the
      // default.
      using (var dlg = new RegistrationForm(
        "MelbeTra UnitRun", "Register", "http://www.vendor.example/unitrun/download/registration.html"))
      {
        dlg.SetPublicKey(UIApplicationShell.Instance.Descriptor.LicensePublicKey);
        dlg.Icon = UIApplicationShell.Instance.Descriptor.ProductIcon;
        
        if (WindowUtil.ShowDialog(dlg, MainWindow) == System.Windows.Forms.DialogResult.OK)
        {
          // Built only on OK, with the user name already trimmed; any other result returns null.
          return new LicenseData(
            UIApplicationShell.Instance.Descriptor.LicensePublicKey, dlg.LicenseString, dlg.UserName, String.Empty);
        }
      }
      return null;
    }
  }
}
