/*
 * Obtains a license from a license server and keeps it for as long as the process holds it.
 * ObtainLicense picks a UDP broadcast endpoint or a TCP endpoint parsed from a configured
 * "host[:port]" string, and wraps it in MyConnection. MyConnection sends a request, starts a
 * background thread that reads replies, and waits up to three seconds for a usable license. Once a
 * valid license is held, it re-announces it every ten minutes and whenever a poll arrives through
 * SocketManager. ReleaseLicense announces that the license is no longer used and tears the session
 * down.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.License
{
    public class LicenseServerSupport
    {
        /// <summary>
        /// Request target when no custom server is configured; after a license is obtained,
        /// SocketManager also listens on this address and port for polls, in both UDP and TCP
        /// modes.
        /// </summary>
        public static readonly IPEndPoint LICENSE_SERVER_BROADCAST_ADDRESS = new IPEndPoint(new IPAddress(0x30000e6), 9876);

        /// <summary>
        /// Port used when the custom server string has no ":port" suffix.
        /// </summary>
        public static readonly int TCP_PORT = 9875;

        /// <summary>
        /// At most one session is held; CurrentLicense reads through it, so it is null both when
        /// nothing is held and after a failed attempt, because Reset cleared the data.
        /// </summary>
        MyConnection myConnection = null;

        public LicenseData CurrentLicense
        {
            get { return myConnection == null ? null : myConnection.License; }
        }

        /// <summary>
        /// On failure returns null and sets rejectReason to a readable message; on success
        /// rejectReason is null.
        /// </summary>
        public LicenseData ObtainLicense(ILicenseSupport licenseSupport, ILicenseInformation licenseInfo, 
                                         out string rejectReason)
        {
            // The old license is announced as unused before any new request, so it is not counted
            // alongside the new one.
            if (myConnection != null)
            {
                myConnection.ReleaseLicense();
                myConnection = null;
            }

            if (!licenseInfo.UseCustomLicenseServerUrl)
                myConnection = new MyConnection(new UdpConnection(LICENSE_SERVER_BROADCAST_ADDRESS), licenseSupport);
            else
            {
                string serverName = licenseInfo.CustomLicenseServerUrl;
                // Example: "srv:9000" gives colonIdx 3, port 9000 and server name "srv"; "srv" has
                // no colon and keeps port 9875; a colon at index 0 is not treated as a port
                // separator.
                int port = TCP_PORT, colonIdx = serverName.IndexOf(':');
                if (colonIdx > 0 && colonIdx < serverName.Length)
                {
                    try
                    {
                        // "srv:" or "srv:abc" makes int.Parse throw, and the whole string is
                        // reported.
                        port = int.Parse(serverName.Substring(colonIdx + 1));
                    }
                    catch (System.Exception)
                    {
                        rejectReason = string.Format("Invalid port number specified in {0}", serverName);
                        return null;
                    }
                    serverName = serverName.Substring(0, colonIdx);
                }

                IPAddress[] addresses = null;
                try
                {
                    // Lookup failures are reported here; an empty address list is handled
                    // separately below.
                    IPHostEntry entry = Dns.Resolve(serverName);
                    if (entry != null)
                        addresses = entry.AddressList;
                }
                catch (System.Exception ex)
                {
                    rejectReason = string.Format("Cannot parse license server name '{0}': {1}", serverName, ex.Message);
                    return null;
                }

                if (addresses == null || addresses.Length == 0)
                {
                    rejectReason = string.Format("Failed to resolve license server '{0}'", serverName);
                    return null;
                }
                // Only the first resolved address is tried.
                myConnection = new MyConnection(new TcpConnection(new IPEndPoint(addresses[0], port)), licenseSupport);
            }
            return myConnection.ObtainLicense(out rejectReason);
        }

        /// <summary>
        /// Does nothing when no session is held.
        /// </summary>
        public void ReleaseLicense()
        {
            if (myConnection != null)
            {
                myConnection.ReleaseLicense();
                myConnection = null;
            }
        }


        // ------------------------------ Private classes  ------------------------------

        interface INetworkConnection
        {
            /// <summary>
            /// Send reports failure through its return value and reason instead of throwing;
            /// Receive returns null when it has nothing or fails.
            /// </summary>
            IPEndPoint RemoteIP { get; }
            bool Send(byte[] bytes, out string rejectReason);
            byte[] Receive(ref IPEndPoint from);
            void Close();
        }

        /// <summary>
        /// Catches and logs every exception from the subclass send and receive, so MyConnection's
        /// receive loop only ever sees null or data.
        /// </summary>
        abstract class NetworkConnection : INetworkConnection
        {
            private readonly IPEndPoint myRemoteIP;

            public IPEndPoint RemoteIP
            {
                get { return myRemoteIP; }
            }

            protected NetworkConnection(IPEndPoint remoteIP)
            {
                myRemoteIP = remoteIP;
            }

            public bool Send(byte[] bytes, out string rejectReason)
            {
                try
                {
                    SendInternal(bytes);
                    rejectReason = null;
                    return true;
                } 
                catch (System.Exception e)
                {
                    Logger.LogExceptionSilently(e);
                    rejectReason = e.Message;
                    return false;
                }
            }

            public byte[] Receive(ref IPEndPoint from)
            {
                try
                {
                    return ReceiveInternal(ref from);
                }
                catch (System.Exception e)
                {
                    Logger.LogExceptionSilently(e);
                    return null;
                }
            }

            public abstract void Close();
            protected abstract void SendInternal(byte[] bytes);
            protected abstract byte[] ReceiveInternal(ref IPEndPoint from);
        }

        /// <summary>
        /// The client is created on the first send, and Receive reuses it, so replies are read on
        /// the local port the request went out from.
        /// </summary>
        class UdpConnection : NetworkConnection
        {
            private UdpClient myClient = null;

            public UdpConnection(IPEndPoint remoteIP) : base(remoteIP)
            {
            }

            /// <summary>
            /// Discards the client so that the next Send starts a fresh one; ResendLicense relies
            /// on this after every message.
            /// </summary>
            public override void Close()
            {
                myClient.Close();
                myClient = null;
            }

            protected override void SendInternal(byte[] bytes)
            {
                if (myClient == null)
                    myClient = new UdpClient();
                myClient.Send(bytes, bytes.Length, RemoteIP);
            }

            protected override byte[] ReceiveInternal(ref IPEndPoint from)
            {
                return myClient.Receive(ref from);
            }
        }

        /// <summary>
        /// Each Send connects before writing, and Close drops the client so that a later Send
        /// reconnects.
        /// </summary>
        class TcpConnection : NetworkConnection
        {
            private TcpClient myClient = null;

            public TcpConnection(IPEndPoint remoteIP) : base(remoteIP)
            {
            }

            public override void Close()
            {
                myClient.Close();
                myClient = null;
            }

            protected override void SendInternal(byte[] bytes)
            {
                if (myClient == null)
                    myClient = new TcpClient();
                myClient.Connect(RemoteIP);
                myClient.GetStream().Write(bytes, 0, bytes.Length);
            }

            /// <summary>
            /// A TCP stream has no per-packet sender, so from is always the server endpoint.
            /// Returns null when nothing is buffered, which makes the receive loop poll.
            /// </summary>
            protected override byte[] ReceiveInternal(ref IPEndPoint from)
            {
                from = RemoteIP;
                NetworkStream stream = myClient.GetStream();
                if (!stream.DataAvailable)
                    return null;

                // Reads only what is already buffered, in 128-byte chunks; 300 waiting bytes give
                // reads of 128, 128 and 44, and a 300-byte result.
                System.Collections.ArrayList receivedBytes = new System.Collections.ArrayList();
                byte[] prefix = new byte[128];
                while (stream.DataAvailable)
                {
                    int readCount = stream.Read(prefix, 0, prefix.Length);
                    // A short read is copied out so that stale bytes from an earlier, fuller read
                    // are not appended.
                    if (readCount == prefix.Length)
                        receivedBytes.AddRange(prefix);
                    else
                    {
                        byte[] realPrefix = new byte[readCount];
                        System.Array.Copy(prefix, realPrefix, readCount);
                        receivedBytes.AddRange(realPrefix);
                    }
                }
                return (byte[]) receivedBytes.ToArray(typeof(byte));
            }
        }

        /// <summary>
        /// One license session, moving from NOT_STARTED to WAIT_FOR_RESPONSE to LICENSE_GOT, while
        /// Reset returns it to NOT_STARTED. Implements IPortListener so that polls on the broadcast
        /// port reach it.
        /// </summary>
        class MyConnection : IPortListener
        {
            /// <summary>
            /// Milliseconds to wait for a reply (3 s); the resend interval is 600000 ms, which is
            /// 10 minutes.
            /// </summary>
            const int TIMEOUT = 3000;
            const int RESEND_LICENSE_TIMEOUT = 10*60*1000;

            private readonly INetworkConnection myConnection;
            /// <summary>
            /// Set by the receive thread once a license is decoded; ObtainLicense blocks on it.
            /// </summary>
            private readonly ManualResetEvent myEvent = new ManualResetEvent(false);
            private Thread myThread;
            /// <summary>
            /// Random per-session identifier sent in the request, used and unused messages.
            /// </summary>
            private readonly string myId = System.Guid.NewGuid().ToString();
            private readonly Alarm myAlarm = new Alarm();

            private LicenseData myLicenseData = null;

            private enum State { NOT_STARTED, WAIT_FOR_RESPONSE, LICENSE_GOT }
            private State myState = State.NOT_STARTED;
            private readonly int myAppVersion;
            private readonly int myProductId;
            private readonly string myLicensePublicKey;

            public MyConnection(INetworkConnection connection, ILicenseSupport licenseSupport)
            {
                myLicensePublicKey = licenseSupport.DefaultLicensePublicKey;
                myAppVersion = licenseSupport.AppVersion;
                myProductId = licenseSupport.ProductId;
                myConnection = connection;
            }

            /// <summary>
            /// Outside NOT_STARTED it returns the current data without contacting the server, which
            /// after success is the held license.
            /// </summary>
            public LicenseData ObtainLicense(out string rejectReason)
            {
                if (myState != State.NOT_STARTED)
                {
                    rejectReason = null;
                    return myLicenseData;
                }

                byte[] bytes = LicenseServerMessage.CreateLicenseRequest(myId, myProductId, myAppVersion);
                if (!myConnection.Send(bytes, out rejectReason))
                {
                    rejectReason = CreateRejectReason(rejectReason);
                    return null;
                }

                myState = State.WAIT_FOR_RESPONSE;
                myThread = new Thread(new ThreadStart(ReceiveData));
                myThread.Name = "LicenseServerSupport::UdpConnection";
                myThread.IsBackground = true;
                myThread.Start();
                // False means no acceptable reply arrived within 3000 ms; Reset then stops the
                // receive thread.
                if (!myEvent.WaitOne(TIMEOUT, true))
                {
                    Reset();
                    rejectReason = CreateRejectReason("did not respond in a timely manner");
                    return null;
                }

                // OnDataReceived assigns the data before setting the event, so it is non-null
                // here.
                Logger.Assert(myLicenseData != null, "myLicenseData != null");
                // The server reports that it has run out by sending this sentinel key.
                if (myLicenseData.LicenseKey == LicenseServerMessage.NO_LICENSE_AVAILABLE)
                {
                    Reset();
                    rejectReason = CreateRejectReason("is out of licenses");
                    return null;
                }

                // Anything other than valid, including expired, is rejected.
                if (myLicenseData.Check() != LicenseCheckResult.LICENSE_VALID)
                {
                    Reset();
                    rejectReason = CreateRejectReason("returned invalid license");
                    return null;
                }

                // Reset stops the receive thread, closes the connection and clears myLicenseData,
                // so the data is saved and put back before entering LICENSE_GOT.
                LicenseData data = myLicenseData;
                Reset();
                myLicenseData = data;
                myState = State.LICENSE_GOT;
                // Announces the license at once and schedules the periodic repeat.
                ResendLicense();
                SocketManager.Instance.AddPortListener(this, LICENSE_SERVER_BROADCAST_ADDRESS.Address,
                                                       new int[] {LICENSE_SERVER_BROADCAST_ADDRESS.Port});
                rejectReason = null;
                return myLicenseData;
            }

            /// <summary>
            /// Sends the used message and closes the connection, so the next Send reopens it. Send
            /// failures are ignored, and exceptions are logged. It then cancels any pending alarm
            /// request and adds one for 10 minutes later, whether it was called from ObtainLicense,
            /// the alarm itself or a poll.
            /// </summary>
            private void ResendLicense()
            {
                try
                {
                    byte[] bytes = LicenseServerMessage.CreateLicenseUsedMessage(myId, myLicenseData);
                    string reason;
                    myConnection.Send(bytes, out reason);
                    myConnection.Close();
                }
                catch (System.Exception e)
                {
                    Logger.LogMessage(LoggingLevel.VERBOSE, CreateRejectReason(e.Message));
                    Logger.LogExceptionSilently(e);
                }
                myAlarm.CancelAllRequests();
                myAlarm.AddRequest(new Action(ResendLicense), RESEND_LICENSE_TIMEOUT);
            }

            /// <summary>
            /// Produces messages such as "License server at &lt;address&gt;:&lt;port&gt; is out of
            /// licenses".
            /// </summary>
            protected string CreateRejectReason(string reason)
            {
                IPEndPoint remote = myConnection.RemoteIP;
                return string.Format("License server at {0}:{1} {2}", remote.Address, remote.Port, reason);
            }

            /// <summary>
            /// Aborting the thread raises ThreadAbortException in ReceiveData, which resets it so
            /// the thread simply ends.
            /// </summary>
            private void Reset()
            {
                myAlarm.CancelAllRequests();
                if (myThread != null)
                {
                    myThread.Abort();
                    myThread = null;
                }
                myLicenseData = null;
                myState = State.NOT_STARTED;
                myConnection.Close();
            }

            /// <summary>
            /// Drops packets from this machine and anything that arrives outside WAIT_FOR_RESPONSE.
            /// Only replies that decode with a non-empty name and key become a license, checked
            /// later against the configured default public key.
            /// </summary>
            private void OnDataReceived(byte[] receivedBytes, IPEndPoint from)
            {
                if (SocketManager.IsFromUs(from))
                    return;

                if (myState == State.WAIT_FOR_RESPONSE)
                {
                    string licenseName, licenseKey;
                    if (LicenseServerMessage.DecodeLicense(receivedBytes, out licenseName, out licenseKey) 
                        && licenseName != null && licenseName != "" 
                        && licenseKey != null && licenseKey != "")
                    {
                        myLicenseData = new MelbeTraLicenseData(myLicensePublicKey, licenseKey, licenseName, string.Empty);
                        myEvent.Set();
                    }
                }
            }

            /// <summary>
            /// Loops until Reset aborts it, passing every non-null reply on.
            /// </summary>
            private void ReceiveData()
            {
                try
                {
                    while (true)
                    {
                        IPEndPoint from = null;
                        byte[] receivedBytes = myConnection.Receive(ref from);
                        if (receivedBytes != null)
                            OnDataReceived(receivedBytes, from);
                    }
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
            }

            /// <summary>
            /// Does nothing without license data, such as after a failed attempt. The message is
            /// built before Reset clears the data, and removing the listener first stops polls from
            /// triggering resends during teardown.
            /// </summary>
            public void ReleaseLicense()
            {
                if (myLicenseData == null)
                    return;
                
                byte[] bytes = LicenseServerMessage.CreateLicenseUnusedMessage(myId, myLicenseData);
                string rejectReason;
                myConnection.Send(bytes, out rejectReason);
                SocketManager.Instance.RemovePortListener(this);
                Reset();
            }

            #region IPortListener Members

            /// <summary>
            /// Always true; listening ends only through RemovePortListener in ReleaseLicense.
            /// </summary>
            public bool ContinueListening
            {
                get { return true; }
            }

            public LicenseData License
            {
                get { return myLicenseData; }
            }

            /// <summary>
            /// A poll from another host triggers an immediate resend, which also restarts the
            /// 10-minute timer.
            /// </summary>
            public void OnBytesReceived(IPEndPoint from, byte[] data)
            {
                if (SocketManager.IsFromUs(from))
                    return;

                if (LicenseServerMessage.DecodeLicensePoll(data))
                    ResendLicense();
            }

            #endregion
        }
    }
}
