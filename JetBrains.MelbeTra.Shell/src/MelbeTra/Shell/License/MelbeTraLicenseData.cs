/*
 * License data whose check tries two built-in public keys before the key it was constructed with.
 */
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.License
{
    public class MelbeTraLicenseData : LicenseData
    {
        protected static string MelbeTra30FullPublicKey = "4441135767558381656065245909629448701427951998710398510961";
        protected static string MelbeTra30CSPublicKey = "2062698303447698628762013575505401016248061446308190177781";

        public MelbeTraLicenseData(string publicKey, string licenseKey, string userName, string companyName) 
            : base(publicKey, licenseKey, userName, companyName)
        {
        }

        /// <summary>
        /// The first result that is not invalid wins: a license that is expired under the first key
        /// returns LICENSE_EXPIRED without trying the second key. The constructor's key is used
        /// through base.Check only when both built-in keys give invalid.
        /// </summary>
        public override LicenseCheckResult Check()
        {
            LicenseCheckResult result = Check(MelbeTra30CSPublicKey);
            if (result != LicenseCheckResult.LICENSE_INVALID)
                return result;
            result = Check(MelbeTra30FullPublicKey);
            if (result != LicenseCheckResult.LICENSE_INVALID)
                return result;
            return base.Check();
        }
    }
}
