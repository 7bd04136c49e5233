/*
 * Request for the ping action with no fields of its own; LicenseServerClient sends it to check
 * that a server URL answers with OK.
 */
using System;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class PingRequest : AbstractRequest
	{
		public PingRequest()
		{ }

		public PingRequest(long salt, string machineId, string hostName, string userName) : base(salt, machineId, hostName, userName)
		{ }

		public override string ActionName
		{
			get { return "ping.action"; }
		}

		public override Type GetResponseType()
		{
			return typeof (PingResponse);
		}
	}
}
