/*
 * Request for the obtainTicket action carrying product family, version and edition.
 * LicenseServerClient uses it to get a floating ticket and reads the reply as
 * ObtainTicketResponse.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ObtainTicketRequest : AbstractRequest
	{
		/// <summary>
		/// Leaves the inherited base fields to AbstractRequest's parameterless constructor.
		/// </summary>
		public ObtainTicketRequest(string productFamilyId, int version, string edition)
		{
			ProductFamilyId = productFamilyId;
			Version = version;
			Edition = edition;
		}

		public ObtainTicketRequest(long salt, string machineId, string hostName, string userName, string productFamilyId, int version, string edition)
			: base(salt, machineId, hostName, userName)
		{
			ProductFamilyId = productFamilyId;
			Version = version;
			Edition = edition;
		}

		public readonly string ProductFamilyId;
		public readonly int Version;
		public readonly string Edition;

		public override string ActionName
		{
			get { return "obtainTicket.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (ObtainTicketResponse);
		}
	}
}
