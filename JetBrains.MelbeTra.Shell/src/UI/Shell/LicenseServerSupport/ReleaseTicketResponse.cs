/*
 * Response type for the releaseTicket action, holding only the inherited code, salt and message.
 */
namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ReleaseTicketResponse : AbstractResponse
	{
		public ReleaseTicketResponse() : base()
		{}

		public ReleaseTicketResponse(ResponseCode responseCode, string message, long salt) : base(responseCode, message, salt)
		{}
	}
}
