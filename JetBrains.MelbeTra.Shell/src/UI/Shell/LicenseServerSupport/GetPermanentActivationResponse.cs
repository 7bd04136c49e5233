/*
 * Response type for the getPermanentActivationCode action; it adds no fields beyond the inherited
 * code, salt and message.
 */
namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class GetPermanentActivationResponse : AbstractResponse
	{
		public GetPermanentActivationResponse()
		{ }

		public GetPermanentActivationResponse(ResponseCode responseCode, string message, long salt)
			: base(responseCode, message, salt)
		{ }
	}
}
