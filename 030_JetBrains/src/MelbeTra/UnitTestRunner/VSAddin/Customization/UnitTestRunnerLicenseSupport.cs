using System;
using JetBrains.License;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;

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

    /// <summary>
    /// TimeSpan.Days counts whole days, so 30 days and 23 hours gives 30 and no check yet. A
    /// MinValue install date always exceeds the period.
    /// </summary>
    public override bool GetNeedToCheckLicense(UIApplicationShell shell)
    {
      return shell.IsOneTimeInitializationRequired ||
        (DateTime.Now - myInstallDate).Days > REGISTRATION_FREE_PERIOD;
    }

    public override LicenseData RequestLicenceFromUser()
    {
      using (var dlg = new RegistrationForm(
        "MelbeTra UnitRun", "Register", "http://www.vendor.example/unitrun/download/registration.html"))
      {
        dlg.SetPublicKey(UIApplicationShell.Instance.Descriptor.LicensePublicKey);
        dlg.Icon = UIApplicationShell.Instance.Descriptor.ProductIcon;
        
        if (WindowUtil.ShowDialog(dlg, MainWindow) == System.Windows.Forms.DialogResult.OK)
        {
          return new LicenseData(
            UIApplicationShell.Instance.Descriptor.LicensePublicKey, dlg.LicenseString, dlg.UserName, String.Empty);
        }
      }
      // Null means the user cancelled the dialog.
      return null;
    }
  }
}
