using System;
using System.Collections;
using JetBrains.License;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.Shell.License
{
#if false // repeat of LicenseCheckFailureException: the built copy is 023 Shell/LicenseCheckFailureException.cs
  public class LicenseCheckFailureException : ApplicationException
  {
    public LicenseCheckFailureException(string message) : base(message)
    {
    }
  }
#endif

  public abstract class LicenseSupport : LicenseSupportBase
  {
    /// <summary>
    /// Always true here; subclasses may override it to skip the licence check.
    /// </summary>
    public virtual bool GetNeedToCheckLicense(UIApplicationShell shell)
    {
      return true;
    }

    protected ApplicationDescriptor Descriptor
    {
      get { return UIApplicationShell.Instance.Descriptor; }
    }

    protected System.Windows.Forms.IWin32Window MainWindow
    {
      get { return UIApplicationShell.Instance.MainWindow; }
    }

    /// <summary>
    /// Keeps showing the entry dialog until the entered data passes Check. Cancel throws
    /// LicenseCheckFailureException, with a message that depends on whether any data was entered
    /// yet.
    /// </summary>
    public override LicenseData RequestLicenceFromUser()
    {
      LicenseData data = null;
      try
      {
        while( data == null || data.Check() != LicenseCheckResult.LICENSE_VALID )
        {
          ApplicationDescriptor descriptor = Descriptor;

          if (data != null)
          {
            // The expiry message box appears only when the failed data has already expired; other
            // failures just reopen the dialog.
            if (data.ExpirationDate < DateTime.Now.Date)
              WindowUtil.ShowMessageBox(ShellMessages.GetLicenseExpired(data.ExpirationDate.Date), descriptor.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
          }

          using(EnterLicenseForm form = new EnterLicenseForm(descriptor.ProductName, ShellMessages.GetGetEvaluationLicense(), descriptor.EvaluationURL))
          {
            form.SetPublicKey(descriptor.LicensePublicKey);
            form.Icon = descriptor.ProductIcon;
            if (System.Windows.Forms.DialogResult.Cancel == WindowUtil.ShowDialog(form, MainWindow))
            {
              if( data == null )
                throw new LicenseCheckFailureException(ShellMessages.GetNoLicenseFound());
              else
                throw new LicenseCheckFailureException(ShellMessages.GetLicenseExpired(data.ExpirationDate.Date));
            }
            // The dialog is disposed after its values are read, and the data is checked again at
            // the top of the loop.
            data = new LicenseData(descriptor.LicensePublicKey, form.LicenseString, form.UserName, string.Empty);
          }
        }
      }
      catch( LicenseCheckFailureException )
      {
        throw;
      }
      return data;
    }

    public virtual LicenseDataProvider[] GetLicenseDataProviders()
    {
      // Providers come back in insertion order, with evaluation before user settings.
      ArrayList providers = new ArrayList();
      ApplicationDescriptor descriptor = Descriptor;
      providers.Add(new EvaluationLicenseDataProvider(descriptor));
      providers.Add(new UserSettingsLicenseDataProvider(descriptor));
      
      return (LicenseDataProvider[]) providers.ToArray(typeof(LicenseDataProvider));
    }
  }
}
