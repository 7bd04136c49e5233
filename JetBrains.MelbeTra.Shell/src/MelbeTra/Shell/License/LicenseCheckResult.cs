/*
 * Outcome of a license check; zero, the enum's default value, means invalid.
 */
namespace JetBrains.MelbeTra.Shell.License
{
    public enum LicenseCheckResult
    {
        LICENSE_INVALID = 0,
        LICENSE_EXPIRED = 1,
        LICENSE_VALID = 2
    }
}
