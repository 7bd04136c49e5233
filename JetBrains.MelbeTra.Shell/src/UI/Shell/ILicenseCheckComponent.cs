/*
 * Declares a contract for a component that checks the license, reports the resulting product
 * edition and exposes its license data.
 */
using ApplicationDescriptor = JetBrains.MelbeTra.Shell.src.ApplicationDescriptor;
using JetBrains.MelbeTra.Shell.License;

namespace JetBrains.UI.Shell
{
  public interface ILicenseCheckComponent
  {
    ApplicationDescriptor.ProductEdition CheckLicense();
    void Shutdown();
    LicenseData GetLicenseData();
    void OnLicenseChanged();
  }
}
