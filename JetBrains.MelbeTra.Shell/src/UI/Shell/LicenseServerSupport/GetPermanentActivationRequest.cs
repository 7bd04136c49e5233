/*
 * Request for the getPermanentActivationCode action carrying a product family id and an e-mail
 * address; the reply is parsed as GetPermanentActivationResponse.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class GetPermanentActivationRequest : AbstractRequest
	{
		/// <summary>
		/// Leaves the inherited salt, machine, host and user fields to AbstractRequest's
		/// parameterless constructor.
		/// </summary>
		public GetPermanentActivationRequest(string productFamilyId, string email)
		{
			ProductFamilyId = productFamilyId;
			Email = email;
		}

		public GetPermanentActivationRequest(long salt, string machineId, string hostName, string userName, string productFamilyId, string email)
			: base(salt, machineId, hostName, userName)
		{
			ProductFamilyId = productFamilyId;
			Email = email;
		}

		public readonly string ProductFamilyId;
		public readonly string Email;

		public override string ActionName
		{
			get { return "getPermanentActivationCode.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (GetPermanentActivationResponse);
		}
	}
}
