/*
 * Sends license server calls as HTTP GET requests. The public ExecuteRequest builds a URL from the
 * request's action name and public fields. The private overload fetches the reply and keeps the
 * XML only if its signature verifies. The XML is then turned into a response object, which is
 * returned only if its code is OK and its salt matches the request. Failures come back as error
 * responses of the request's response type rather than as exceptions.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using JetBrains.License;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class ClientUtil
	{
		private static string ExecuteRequest(string url)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				// The reply is read as exactly two lines: first the signature wrapped in SIG_START
				// and SIG_END, then the XML body.
				string signature = reader.ReadLine();
				string xml = reader.ReadLine();
				if (!VerifyResponse(xml, signature))
				{
					return null;
				}
				return xml;
			}
		}

		private static bool VerifyResponse(string xml, string signature)
		{
			if (!signature.StartsWith(PublicKeys.SIG_START))
			{
				return false;
			}
			signature = signature.Substring(PublicKeys.SIG_START.Length);
			if (!signature.EndsWith(PublicKeys.SIG_END))
			{
				return false;
			}
			signature = signature.Substring(0, signature.Length - PublicKeys.SIG_END.Length);
			// The marker-stripped text is read as hex and raised to the public exponent modulo the
			// public modulus, as in RSA signature checking.
			BigInteger sig = new BigInteger(signature, 16);
			BigInteger res = sig.modPow(new BigInteger(PublicKeys.ENCRYPTION_EXPONENT, 10), new BigInteger(PublicKeys.ENCRYPTION_MODULUS, 10));
			byte[] padded_md5 = res.getBytes();
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] xml_md5 = md5.ComputeHash(Encoding.UTF8.GetBytes(xml));
			if (padded_md5.Length < xml_md5.Length)
			{
				return false;
			}
			// Only the trailing bytes are compared with the 16-byte MD5 of the UTF-8 XML, so any
			// leading padding in the decrypted value is ignored.
			for (int i = 0; i < xml_md5.Length; i++)
			{
				if (xml_md5[i] != padded_md5[padded_md5.Length - xml_md5.Length + i])
				{
					return false;
				}
			}
			return true;
		}

		public static object ExecuteRequest(string baseUrl, AbstractRequest request)
		{
			Type responseType = request.GetResponseType();
			string url = baseUrl + "/rpc/" + request.ActionName + "?";
			try
			{
				foreach (FieldInfo fieldInfo in request.GetType().GetFields())
				{
					string fieldName = AbstractResponse.ConvertFieldName(fieldInfo.Name);

					// Fields that would be sent as actionName or class are never added to the
					// query.
					if (fieldName == "actionName" || fieldName == "class")
					{
						continue;
					}

					if (!url.EndsWith("?"))
					{
						url += "&";
					}

					// A field TicketId holding "a b" is appended as ticketId=a+b. A null field
					// value makes ToString throw, which the general catch reports as an error.
					url += string.Format("{0}={1}", fieldName, HttpUtility.UrlEncode(fieldInfo.GetValue(request).ToString(), Encoding.UTF8));
				}

				string responseXml = ExecuteRequest(url);

				if (responseXml == null)
				{
					return AbstractResponse.Error("No valid response returned by license server", request.Salt, responseType);
				}

				AbstractResponse response = (AbstractResponse) AbstractResponse.CreateResponse(responseXml, responseType);
				if (response.ResponseCode != ResponseCode.OK)
				{
					return AbstractResponse.Error("License server response: " + response.Message, request.Salt, responseType);
				}

				// Rejecting a salt that differs from the request's ties each answer to the request
				// that asked for it.
				if (response.Salt != request.Salt)
				{
					return AbstractResponse.Error("Unemutched response returned by license server", request.Salt, responseType);
				}

				return response;
			}
			catch (WebException e)
			{
				// Only WebException is reported as NETWORK_ERROR. LicenseServerClient retries on
				// that code instead of giving up.
				return AbstractResponse.NetworkError("Error occured while connecting to license server: " + e.Message, request.Salt, responseType);
			}
			catch (Exception e)
			{
				return AbstractResponse.Error("Error occured while connecting to license server: " + e.Message, request.Salt, responseType);
			}
		}
	}
}
