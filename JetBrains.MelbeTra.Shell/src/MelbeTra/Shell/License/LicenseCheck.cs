/*
 * Supplies license records from two sources behind one abstract check. Each subclass loads its
 * LicenseData once, in its constructor, and exposes it together with a location string that
 * callers put into messages. CheckLicense on the base class passes only when data exists and that
 * data's own Check succeeds.
 */
namespace JetBrains.MelbeTra.Shell.License
{
    internal abstract class LicenseCheck
    {
        public abstract LicenseData LicenseData { get; }
        public abstract string LicenseLocation { get; }

        public bool CheckLicense()
        {
            var licenseData = LicenseData;
            // Null data counts as a failure, so a source that loaded nothing never passes.
            return (licenseData != null) && licenseData.Check();
        }
    }

    internal class UserSettingsLicenseCheck: LicenseCheck
    {
        private LicenseData myLicenseData;

        public UserSettingsLicenseCheck(ApplicationDescriptor applicationDescriptor)
        {
            // Any exception while reading user settings is swallowed and leaves myLicenseData
            // null, which callers treat as no license from this source.
            try
            {
                myLicenseData =
                    LicenseData.GetLicenseDataFromUserSettings(applicationDescriptor.LicensePublicKey);
            }
            catch { }
        }

        public override LicenseData LicenseData
        {
            get
            {
                return myLicenseData;
            }
        }

        public override string LicenseLocation
        {
            get
            {
                // The location reported is the user settings folder, not a specific file.
                return JetBrains.MelbeTra.Shell.Shell.Instance.UserSettingsFolderPath;
            }
        }
    }

    internal class EvaluationLicenseCheck: LicenseCheck
    {
        private LicenseData myLicenseData;

        public EvaluationLicenseCheck(ApplicationDescriptor applicationDescriptor)
        {
            // Unlike the user-settings source, this load is not wrapped in a try block, so an
            // exception here propagates out of the constructor.
            myLicenseData = LicenseData.GetEvaluationLicenseDataFromFile(
                applicationDescriptor.LicensePublicKey);
        }

        public override LicenseData LicenseData
        {
            get
            {
                return myLicenseData;
            }
        }

        public override string LicenseLocation
        {
            get
            {
                return LicenseData.EvaluationLicensePath;
            }
        }
    }
}
