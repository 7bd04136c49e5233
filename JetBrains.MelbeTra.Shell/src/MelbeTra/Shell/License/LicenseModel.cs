using System;
using System.IO;
using System.Windows.Forms;
using JetBrains.License;
using JetBrains.MelbeTra.Shell.src.ApplicationDescriptor;

namespace JetBrains.MelbeTra.Shell.License
{
  /// <summary>
  /// How the user chose to run the product; NOT_FOUND is what an unset setting reads as.
  /// </summary>
  public enum LicenseMode
  {
    NONE,
    NOT_FOUND,
    EVALUATION,
    USER_LICENSE,
    LICENSE_SERVER
  }

  /// <summary>
  /// The license type carried in the key (LicenseChecker.Type).
  /// </summary>
  public enum LicenseType
  {
    COMMERCIAL = 0,
    PERSONAL = 1,
    ACADEMIC = 2,
    OPENSOURCE = 3,
    CLASSROOM = 4
  }

  public interface ILicenseInformation
  {
    LicenseMode LicenseMode { get; }
    LicenseData UserLicense { get; }
    ProductEdition Edition { get; }
    bool UseCustomLicenseServerUrl { get; }
    string CustomLicenseServerUrl { get; }
    bool IsEvaluationAvailable { get; }
    string GetEvaluationLicenseInfo();
  }

  /// <summary>
  /// What a product tells the license check about itself: trial periods, keys and agreements.
  /// </summary>
  public interface ILicenseSupport
  {
    LicenseData CreateLicenseData(string licenseKey, string userName, string companyName);
    int FreeTrialPeriod { get; }
    int FeedbackRequestPeriod { get; }
    int LeftDaysNotification { get; }
    string ProductGuid { get; }
    string ProductFamily { get; }
    int Version { get; }
    string GetLicenseServerEdition(ProductEdition edition);
    string GetLicenseAgreement(LicenseType licenseType);
    LicenseData LoadLicense(GlobalSettingsTable settings);
    void SaveLicense(LicenseData license, GlobalSettingsTable settings);
    LicenseData RequestLicenceFromUser();
  }

  /// <summary>
  /// A user name with its license key, checked against the product's public key by LicenseChecker.
  /// Stored in the user settings table, the key encrypted.
  /// </summary>
  public class LicenseData
  {
    private const string USER_NAME_SETTING = "LicenseUserName";
    private const string COMPANY_NAME_SETTING = "LicenseCompanyName";
    private const string LICENSE_KEY_SETTING = "LicenseKey";
    private const string EVALUATION_LICENSE_FILE = "evaluation.license";

    private readonly string myPublicKey;
    private readonly string myLicenseKey;
    private readonly string myUserName;
    private readonly string myCompanyName;

    public LicenseData(string publicKey, string licenseKey, string userName, string companyName)
    {
      myPublicKey = publicKey;
      myLicenseKey = licenseKey;
      myUserName = userName;
      myCompanyName = companyName;
    }

    public string LicenseKey
    {
      get { return myLicenseKey; }
    }

    public string UserName
    {
      get { return myUserName; }
    }

    private LicenseChecker Checker
    {
      get { return new LicenseChecker(myPublicKey, myUserName ?? string.Empty, myCompanyName ?? string.Empty, myLicenseKey ?? string.Empty); }
    }

    public DateTime ExpirationDate
    {
      get { return Checker.ExpirationDate; }
    }

    public DateTime GenerationDate
    {
      get { return Checker.GenerationDate; }
    }

    public bool IsEndless
    {
      get { return ExpirationDate == DateTime.MaxValue; }
    }

    public LicenseType LicenseType
    {
      get { return (LicenseType) Checker.Type; }
    }

    public ProductEdition Edition
    {
      get { return new ProductEdition(); }
    }

    public virtual LicenseCheckResult Check()
    {
      return Check(myPublicKey);
    }

    /// <summary>
    /// A key whose checksum does not match the user is invalid; a matching one is expired once its
    /// expiration date has passed.
    /// </summary>
    protected LicenseCheckResult Check(string publicKey)
    {
      if (publicKey == null || myLicenseKey == null || myUserName == null)
        return LicenseCheckResult.LICENSE_INVALID;
      LicenseChecker checker = new LicenseChecker(publicKey, myUserName, myCompanyName ?? string.Empty, myLicenseKey);
      if (!checker.HasLicense || !checker.IsChecksumOK)
        return LicenseCheckResult.LICENSE_INVALID;
      if (checker.ExpirationDate < DateTime.Now.Date)
        return LicenseCheckResult.LICENSE_EXPIRED;
      return LicenseCheckResult.LICENSE_VALID;
    }

    public override bool Equals(object obj)
    {
      LicenseData other = obj as LicenseData;
      return other != null && other.myUserName == myUserName && other.myLicenseKey == myLicenseKey && other.myCompanyName == myCompanyName;
    }

    public override int GetHashCode()
    {
      return (myLicenseKey ?? string.Empty).GetHashCode();
    }

    #region User settings and the evaluation license file

    public void SaveToUserSettings()
    {
      GlobalSettingsTable settings = GlobalSettingsTable.Instance;
      settings.SetString(USER_NAME_SETTING, myUserName);
      settings.SetString(COMPANY_NAME_SETTING, myCompanyName);
      settings.SetEncryptedString(LICENSE_KEY_SETTING, myLicenseKey);
    }

    /// <summary>
    /// Null when no license has been saved.
    /// </summary>
    public static LicenseData GetLicenseDataFromUserSettings(string publicKey)
    {
      GlobalSettingsTable settings = GlobalSettingsTable.Instance;
      string licenseKey = settings.GetString(LICENSE_KEY_SETTING);
      string userName = settings.GetString(USER_NAME_SETTING);
      if (licenseKey == null || userName == null)
        return null;
      return new LicenseData(publicKey, licenseKey, userName, settings.GetString(COMPANY_NAME_SETTING));
    }

    /// <summary>
    /// The evaluation license shipped beside the program: the user name on the first line, the key
    /// on the second.
    /// </summary>
    public static string EvaluationLicensePath
    {
      get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), EVALUATION_LICENSE_FILE); }
    }

    /// <summary>
    /// Null when there is no evaluation license file; a file that cannot be read throws.
    /// </summary>
    public static LicenseData GetEvaluationLicenseDataFromFile(string publicKey)
    {
      if (!File.Exists(EvaluationLicensePath))
        return null;
      string[] lines = File.ReadAllLines(EvaluationLicensePath);
      if (lines.Length < 2)
        return null;
      return new LicenseData(publicKey, lines[1].Trim(), lines[0].Trim(), string.Empty);
    }

    public static LicenseData GetEvaluationLicense(string publicKey)
    {
      try
      {
        return GetEvaluationLicenseDataFromFile(publicKey);
      }
      catch (IOException)
      {
        return null;
      }
    }

    #endregion
  }
}
