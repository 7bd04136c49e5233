/*
 * Request for the obtainPermanentTicket action carrying product family, version, edition, e-mail
 * and activation code. ClientUtil sends each public field as a query parameter and parses the
 * reply as ObtainPermanentTicketResponse.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ObtainPermanentTicketRequest : AbstractRequest
	{
		/// <summary>
		/// This constructor does not set Edition, so it stays null unless assigned afterwards.
		/// </summary>
		public ObtainPermanentTicketRequest(string productFamilyId, int version, string email, string activationCode)
		{
			ProductFamilyId = productFamilyId;
			Version = version;
			Email = email;
			ActivationCode = activationCode;
		}

		public ObtainPermanentTicketRequest(long salt, string machineId, string hostName, string userName, string productFamilyId, int version, string edition, string email, string activationCode) :
			base(salt, machineId, hostName, userName)
		{
			ProductFamilyId = productFamilyId;
			Version = version;
			Edition = edition;
			Email = email;
			ActivationCode = activationCode;
		}

		/// <summary>
		/// These fields are not readonly, unlike those of the other request types, so they can be
		/// changed after construction.
		/// </summary>
		public string ProductFamilyId;
		public int Version;
		public string Edition;
		public string Email;
		public string ActivationCode;

		public override string ActionName
		{
			get { return "obtainPermanentTicket.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (ObtainPermanentTicketResponse);
		}
	}
}
