/*
 * Request for the prolongTicket action naming the ticket to extend and its product family. The
 * client thread sends it once per prolongation period and parses the reply as
 * ProlongTicketResponse.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ProlongTicketRequest : AbstractRequest
	{
		public ProlongTicketRequest(string ticketId, string productFamilyId)
		{
			TicketId = ticketId;
			ProductFamilyId = productFamilyId;
		}

		public ProlongTicketRequest(long salt, string machineId, string hostName, string userName, string ticketId, string productFamilyId) : base(salt, machineId, hostName, userName)
		{
			TicketId = ticketId;
			ProductFamilyId = productFamilyId;
		}

		/// <summary>
		/// Sent as the ticketId and productFamilyId query parameters.
		/// </summary>
		public readonly string TicketId;
		public readonly string ProductFamilyId;

		public override string ActionName
		{
			get { return "prolongTicket.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (ProlongTicketResponse);
		}
	}
}
