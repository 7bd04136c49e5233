/*
 * Holds the decimal public modulus and exponent used to check server reply signatures. It also
 * holds the markers that wrap the hexadecimal signature line, which ClientUtil.VerifyResponse
 * strips before checking.
 */
namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class PublicKeys
	{
		public static readonly string ENCRYPTION_MODULUS =
			"9616540267013058477253762977293425063379243458473593816900454019721117570003248808113992652836857529658675570356835067184715201230519907361653795328462699";
		public static readonly string ENCRYPTION_EXPONENT = "65537";

		public static readonly string SIG_START = "<!-- ";
		public static readonly string SIG_END = " -->";
	}
}
