/*
 * Two licence data sources share one abstract shape: user settings and an evaluation file. Each
 * loads its data once in its constructor and then reports it along with the place it came from.
 */
namespace JetBrains.MelbeTra.Shell.License
{
    public abstract class LicenseDataProvider
    {
      public abstract LicenseData LicenseData { get; }
      public abstract string LicenseLocation { get;  }
    }

    class UserSettingsLicenseDataProvider : LicenseDataProvider
    {
        public UserSettingsLicenseDataProvider(ApplicationDescriptor applicationDescriptor)
        {
          // Any exception while reading user settings is swallowed, which leaves the data null.
          try
          {
            myLicenseData = LicenseData.GetLicenseDataFromUserSettings(applicationDescriptor.LicensePublicKey);
          }
          catch { }
        }

        private LicenseData myLicenseData;

        public override LicenseData LicenseData
        {
          get { return myLicenseData; }
        }

        public override string LicenseLocation
        {
          get { return Shell.Instance.UserSettingsFolderPath; }
        }
    }

    class EvaluationLicenseDataProvider : LicenseDataProvider
    {
        public EvaluationLicenseDataProvider(ApplicationDescriptor applicationDescriptor)
        {
            // No try here, so a failure while loading the evaluation file propagates out of the
            // constructor.
            myLicenseData = LicenseData.GetEvaluationLicenseDataFromFile(applicationDescriptor.LicensePublicKey);
        }
        LicenseData myLicenseData;
        
        public override LicenseData LicenseData
        {
            get { return myLicenseData; }
        }

        public override string LicenseLocation
        {
            get { return LicenseData.EvaluationLicensePath; }
        }
    }
}
