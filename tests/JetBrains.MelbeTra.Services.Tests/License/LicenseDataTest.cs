using JetBrains.MelbeTra.Shell.License;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.License
{
  /// <summary>
  /// The license kept in the settings is checked against the product's public keys; without the
  /// vendor's private key no key here is valid, so every check refuses.
  /// </summary>
  [TestFixture]
  public class LicenseDataTest
  {
    private const string PUBLIC_KEY = "2204834727457009305961901136479390251258908326440161457741";
    private const string WRONG_KEY = "QUJDREVGR0hJSktMTU5PUFFSU1RVVldY";

    [Test]
    public void WrongKeyIsInvalidUnderEveryProductKey()
    {
      LicenseData data = new MelbeTraLicenseData(PUBLIC_KEY, WRONG_KEY, "John Smith", "");
      Assert.AreEqual(LicenseCheckResult.LICENSE_INVALID, data.Check());
    }

    [Test]
    public void LicenseWithoutKeyOrUserIsInvalid()
    {
      Assert.AreEqual(LicenseCheckResult.LICENSE_INVALID, new LicenseData(PUBLIC_KEY, "", "John Smith", "").Check());
      Assert.AreEqual(LicenseCheckResult.LICENSE_INVALID, new LicenseData(PUBLIC_KEY, WRONG_KEY, null, null).Check());
      Assert.AreEqual(LicenseCheckResult.LICENSE_INVALID, new LicenseData(null, WRONG_KEY, "John Smith", "").Check());
    }
  }
}
