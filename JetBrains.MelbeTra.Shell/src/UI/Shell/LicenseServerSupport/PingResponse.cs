/*
 * Response type for the ping action, holding only the inherited code, salt and message.
 */
namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class PingResponse : AbstractResponse
	{
		public PingResponse()
		{}

		public PingResponse(ResponseCode responseCode, string message, long salt) : base(responseCode, message, salt)
		{}
	}
}
