/*
 * Keeps a floating license ticket alive against a license server. DetectLicenseServer pings
 * candidate URLs and remembers the first that answers OK. ObtainFloatingTicket then asks that
 * server for a ticket, stores its id, prolongation period and properties, and starts the Client
 * thread. That thread prolongs the ticket each period and retries network failures every 15
 * minutes. It re-obtains the ticket on server errors. When it stops, it releases the ticket,
 * clears the server URL, and, if it stopped for a reason, asks the user for a license. Shared
 * fields are guarded by myLockObject.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
	public class LicenseServerClient : ILicenseServerClient
	{
		/// <summary>
		/// 192 consecutive network failures, 15 minutes apart, let the client keep trying for about
		/// 48 hours before it stops.
		/// </summary>
		const int MAX_RETRIES = 12 * 16;
		/// <summary>
		/// Settings key under which the time of the last successful server contact is stored.
		/// </summary>
		private const string LICENSE_SERVER_ACCESS_TIME = "LSAT";

		public string LicenseServerUrl
		{
			get { return myLicenseServerUrl; }
		}

		private readonly GlobalSettingsTable mySettings;
		private string myLicenseServerUrl = null;
		private string myProductFamily;
		private int myVersion;
		private string myEdition;
		private string myTicketId;
		private long myProlongationPeriod;
		private Hashtable myTicketProperties;
		private readonly object myLockObject = new object();
		/// <summary>
		/// Non-null while the client thread runs; Shutdown sets it back to null.
		/// </summary>
		private Thread myThread = null;
        /// <summary>
        /// Signalled by ReleaseFloatingTicket to end the client loop.
        /// </summary>
        private readonly AutoResetEvent myCloseEvent = new AutoResetEvent(false);

		public LicenseServerClient(GlobalSettingsTable settings)
		{
			mySettings = settings;
		}

		public LiceseServerResult DetectLicenseServer()
		{
			lock(myLockObject)
			{
				ICollection serverUrls = FindLicenseServerUrls();
				foreach (string url in serverUrls)
				{
					LiceseServerResult result = PingServer(url);
					if (result.Successful)
					{
						myLicenseServerUrl = url;
						return result;
					}

				}
				// When no candidate answers, this falls back to a fixed default host through the
				// single-URL overload. Taking myLockObject again there works because Monitor locks
				// are reentrant.
				return DetectLicenseServer("http://license-server.example");
			}
		}

		private static ICollection FindLicenseServerUrls()
		{
			ArrayList results = new ArrayList();

			return results;
		}

		public LiceseServerResult DetectLicenseServer(string serverUrl)
		{
			if (!serverUrl.StartsWith("http://"))
			{
				serverUrl = "http://" + serverUrl;
			}
			lock (myLockObject)
			{
				LiceseServerResult result = PingServer(serverUrl);
				if (result.Successful)
				{
					myLicenseServerUrl = serverUrl;
				}
				return result;
			}
		}

		private LiceseServerResult PingServer(string url)
		{
			PingRequest request = new PingRequest();
			PingResponse result = (PingResponse) ClientUtil.ExecuteRequest(url, request);
			if (result.ResponseCode == ResponseCode.OK)
			{
				return LiceseServerResult.Success;
			}
			return LiceseServerResult.Error(result.Message);
		}

		public LiceseServerResult ObtainFloatingTicket(string productFamily, int version, string edition)
		{
			// Allows only one client thread at a time. A second call fails until Shutdown clears
			// myThread.
			if (myThread != null)
			{
				return LiceseServerResult.Error("License server client thread is already running");
			}

			LiceseServerResult result = ObtainFloatingTicketInternal(productFamily, version, edition);
			if (result.Successful)
			{
				lock (myLockObject)
				{
					myThread = new Thread(Client);
					myThread.Start();
				}
			}
			return result;
		}

		private LiceseServerResult ObtainFloatingTicketInternal(string productFamily, int version, string edition)
		{
			lock (myLockObject)
			{
				if (myLicenseServerUrl == null)
				{
					return LiceseServerResult.Error("License server is not detected");
				}
				ObtainTicketRequest request = new ObtainTicketRequest(productFamily, version, edition);
				ObtainTicketResponse response = (ObtainTicketResponse) ClientUtil.ExecuteRequest(myLicenseServerUrl, request);
				if (response.ResponseCode != ResponseCode.OK)
				{
					return LiceseServerResult.Error(response.Message);
				}
				myTicketId = response.TicketId;
				myProlongationPeriod = response.ProlongationPeriod;
				myTicketProperties = AbstractResponse.ParseTicketProperties(response.TicketProperties);
				myProductFamily = productFamily;
				myVersion = version;
				myEdition = edition;

				// Every successful obtain or prolong records the current time under
				// LICENSE_SERVER_ACCESS_TIME.
				SetLicenseServerAccessTime();

				return LiceseServerResult.Success;
			}
		}

		private void Client()
		{
            // Set by the alarm callbacks. In WaitAny, index 0 means the ticket is due for
            // prolongation and index 1 means close was requested. The first prolongation is
            // scheduled one prolongation period after the thread starts.
            AutoResetEvent prolongateTicketEvent = new AutoResetEvent(false);
			int retriesLeft = MAX_RETRIES;
            string stopReason = null;

			Alarm alarm = new Alarm();
			alarm.AddRequest(
				(AlarmRequest) delegate
					{
                        prolongateTicketEvent.Set();
					}, (int) myProlongationPeriod);
            while (true)
			{
				// Sleep until we have to prolongate ticket or have been notified to quit
                int index = WaitHandle.WaitAny(new WaitHandle[] {prolongateTicketEvent, myCloseEvent});
			    if (index == 1) { // requested to terminate
			        stopReason = null;
			        break; // close everything
			    }

				lock (myLockObject)
				{
					ProlongTicketRequest request = new ProlongTicketRequest(myTicketId, myProductFamily);
					ProlongTicketResponse result = (ProlongTicketResponse) ClientUtil.ExecuteRequest(myLicenseServerUrl, request);
					if (result.ResponseCode == ResponseCode.OK)
					{
						// Success restores the full retry budget and schedules the next
						// prolongation one period later.
						retriesLeft = MAX_RETRIES;
                        alarm.AddRequest(
                            (AlarmRequest) delegate
                            {
                                prolongateTicketEvent.Set();
                            }, (int)myProlongationPeriod);
                        SetLicenseServerAccessTime();
					}
					else if (result.ResponseCode == ResponseCode.NETWORK_ERROR)
					{
						// The reason is kept so that, if the retries run out, the dialog shows the
						// last network error.
						stopReason = "Network error connecting to license server: " + result.Message;
						if (--retriesLeft == 0)
						{
							break; // close everything
						}
						alarm.AddRequest(
							(AlarmRequest) delegate
							{
								prolongateTicketEvent.Set();
							}, 15 * 60 * 1000); // Sleep 15 mins
					}
					else if (result.ResponseCode == ResponseCode.ERROR)
					{
						// ERROR means the server refused to prolong the ticket. A new ticket is
						// requested with the stored product family, version and edition, which
						// replaces myTicketId and myProlongationPeriod.
						LiceseServerResult newTicketResult = ObtainFloatingTicketInternal(myProductFamily, myVersion, myEdition);
						if (newTicketResult.Successful)
						{
							retriesLeft = MAX_RETRIES;
						}
						else
						{
							stopReason = newTicketResult.Message;
							break; // close everything
						}
					}
				}
			}

			// Every exit from the loop sends a release for the current ticket, and the reply is
			// ignored.
			ReleaseTicketRequest releaseRequest = new ReleaseTicketRequest(myProductFamily, myTicketId);
			ClientUtil.ExecuteRequest(myLicenseServerUrl, releaseRequest);

			// Clearing myLicenseServerUrl here means that a later ObtainFloatingTicket fails until
			// DetectLicenseServer succeeds again.
			Shutdown();

			// stopReason stays null only when the loop ended through myCloseEvent, so a requested
			// release shows no dialog.
			if (stopReason != null) {
				// license server is not available any more, ask for a new license => show dialog
				Invocator.Invoke(
					delegate
					{
						LicenseCheckComponent.EnterLicenseResult result = UIApplicationShell.Instance.EnterLicense(false, stopReason);
						if (result == LicenseCheckComponent.EnterLicenseResult.CANCELLED)
						{
							UIApplicationShell.Instance.StopShell();
						}

						if (result == LicenseCheckComponent.EnterLicenseResult.OK_UNCHANGED)
						{
							// notifying shell that license is changed
							UIApplicationShell.Instance.OnLicenseChanged();
						}
					}
				);
			}
		}

		private void Shutdown()
		{
			lock (myLockObject)
			{
				myThread = null;
				myLicenseServerUrl = null;
			}
		}

		public LiceseServerResult ReleaseFloatingTicket()
		{
		    // Only signals the client thread. The release request and cleanup run on that thread,
		    // so a successful return does not mean the ticket is already released.
		    myCloseEvent.Set();
			return LiceseServerResult.Success;
		}

		public static DateTime GetLicenseServerAccessTime()
		{
			string s = GlobalSettingsTable.Instance.GetString(LICENSE_SERVER_ACCESS_TIME);
			try
			{
				// Parsing with the invariant culture matches how SetLicenseServerAccessTime writes
				// the value. A missing or unparsable value gives DateTime.MinValue.
				return DateTime.Parse(s, DateTimeFormatInfo.InvariantInfo);
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}

		public void SetLicenseServerAccessTime()
		{
			string s = DateTime.Now.ToString(DateTimeFormatInfo.InvariantInfo);
			mySettings.SetEncryptedString(LICENSE_SERVER_ACCESS_TIME, s);
		}
	}
}
