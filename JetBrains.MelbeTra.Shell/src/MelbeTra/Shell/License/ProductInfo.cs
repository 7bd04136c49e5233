/*
 * Holds fixed product metadata: display and short names, embedded resource names, web addresses,
 * and package company and version. It also holds licensing settings such as trial, feedback and
 * notification periods, the licensing application version, a seed string and a support identifier.
 */
namespace JetBrains.MelbeTra.Shell.License
{
	using System.Security.Cryptography;
	
	public class ProductInfo
	{
		public static readonly string ProductFullName = "dotTrace" + " " + "3.1";	
		public static readonly string ProductIconFullName = "JetBrains.resources.icons.MelbeTra.ico";

		public const string AllAssembliesResourceName = "JetBrains.resources.config.AllAssemblies.xml";
		
		public const string ProductName = "dotTrace";
			
		public static readonly string EvaluationUri = "http://www.vendor.example/profiler/download/index.html";
		public static readonly string BuyUri = "http://www.vendor.example/profiler/buy/index.html";
		public static readonly string ProductUri = "http://www.vendor.example/profiler/";
			
		public const string PackageCompany = "Example Vendor Ltd.";
		public const string PackageVersion = "3.1";
		public const short PackageKeyResourceId = 666;

		public static readonly string JiraProjectKey = "DTRC";

		public static readonly int LicenseFreeTrialPeriod = 10;
		public static readonly int LicenseFeedbackRequestPeriod = 5;
		public static readonly int LicenseLeftDaysNotification = 3;
		/// <summary>
		/// Takes only the first character of the version text and parses it as a number, so "3.1"
		/// gives 3.
		/// </summary>
		public static readonly int LicenseAppVersion = int.Parse("3.1".Substring(0, 1));
		public static readonly string LicenseSeed = "RLA90VMnIfMXmT4jbUVOo64qnJqs6APs7SgNXcQVoeeLMp5BpmU4fdw+impX+Wpd";
		public static readonly string LicenseSupportIdentifier = "{7120FE4D-2815-479C-B456-69CDF5DFE97E}";
	}
}
