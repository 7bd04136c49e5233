/*
 * Base class for product-specific license support. Subclasses supply the public key, GUID,
 * version, id, family and the prompt that asks the user for a license. This class gives default
 * periods of 30, 10 and 3 days, builds license data from a key, user name and company, and loads
 * and saves licenses through user settings.
 */
using System;
using System.Security.Cryptography;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell.src.ApplicationDescriptor;

namespace JetBrains.MelbeTra.Shell.License
{
  public abstract class LicenseSupportBase : ILicenseSupport
  {
    public abstract string DefaultLicensePublicKey { get; }

    public virtual LicenseData CreateLicenseData(string licenseKey, string userName, string companyName)
    {
      return new MelbeTraLicenseData(DefaultLicensePublicKey, licenseKey, userName, companyName);
    }

    public virtual int FreeTrialPeriod
    {
      get { return 30; }
    }

    public virtual int FeedbackRequestPeriod
    {
      get { return 10; }
    }

    public virtual int LeftDaysNotification
    {
      get { return 3; }
    }

    public abstract string ProductGuid { get; }

    public abstract int AppVersion { get; }

    public abstract int ProductId { get; }

    /// <summary>
    /// A null result means there is no agreement text for any license type unless a subclass
    /// overrides this.
    /// </summary>
    public virtual string GetLicenseAgreement(LicenseType licenseType)
    {
      return null;
    }

    public virtual LicenseData LoadLicense(GlobalSettingsTable settings)
    {
      try
      {
        // Loading reads user settings with the product's public key.
        return LicenseData.GetLicenseDataFromUserSettings(DefaultLicensePublicKey);
      }
      catch (Exception e)
      {
        // Any failure is logged and returned as null, so callers see it as having no license.
        Logger.LogExceptionSilently(e);
        return null;
      }
    }

    public void SaveLicense(LicenseData license, GlobalSettingsTable settings)
    {
      license.SaveToUserSettings();
    }

    public abstract string ProductFamily { get; }

    public int Version
    {
      get { return AppVersion; }
    }

    public virtual string GetLicenseServerEdition(ProductEdition edition)
    {
      // A null edition gives null instead of throwing.
      return edition == null ? null : edition.Value;
    }

    public abstract LicenseData RequestLicenceFromUser();
  }
}
