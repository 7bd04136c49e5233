/*
 * Request for the releaseTicket action naming the product family and the ticket to give back. The
 * client thread sends it once when its loop ends and ignores the reply.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ReleaseTicketRequest : AbstractRequest
	{
		public ReleaseTicketRequest(string productFamilyId, string ticketId)
		{
			ProductFamilyId = productFamilyId;
			TicketId = ticketId;
		}

		public ReleaseTicketRequest(long salt, string machineId, string hostName, string userName, string productFamilyId, string ticketId) : base(salt, machineId, hostName, userName)
		{
			ProductFamilyId = productFamilyId;
			TicketId = ticketId;
		}

		public readonly string ProductFamilyId;
		public readonly string TicketId;

		public override string ActionName
		{
			get { return "releaseTicket.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (ReleaseTicketResponse);
		}
	}
}
