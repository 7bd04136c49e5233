/*
 * Sends datagrams from one broadcast-enabled socket and receives them on bound ports, one
 * background thread per port, handing each datagram to its listener. AddPortListener stores the
 * address and ports under the lock, then binds one client per port and starts a Listen loop on it.
 * RemovePortListener closes those clients, which ends their loops through the exception Receive
 * then throws. Send goes to the address and ports of the latest AddPortListener; before any call
 * the port list is empty, so nothing is sent.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.Collections.Generic;
  using System.Net;
  using System.Net.Sockets;
  using System.Threading;

  using JetBrains.MelbeTra.Util;

  /// <summary>
  /// Sends datagrams to every running copy on the local network and hands the datagrams received on
  /// the listened ports to their IPortListener, on a background thread per port.
  /// </summary>
  public class SocketManager
  {
    public static readonly IPAddress MULTICAST_ADDRESS = IPAddress.Broadcast;
    public static readonly int[] MULTICAST_PORTS = new int[] {9876, 9877};

    private static readonly SocketManager ourInstance = new SocketManager();

    /// <summary>
    /// Port 0 lets the system pick a free local port; IsFromUs recognises our own datagrams by that
    /// port.
    /// </summary>
    private readonly UdpClient mySender = new UdpClient(0);
    private readonly Dictionary<IPortListener, List<UdpClient>> myListeners = new Dictionary<IPortListener, List<UdpClient>>();
    private IPAddress myAddress;
    private int[] myPorts = new int[0];

    private SocketManager()
    {
      mySender.EnableBroadcast = true;
    }

    public static SocketManager Instance
    {
      get { return ourInstance; }
    }

    /// <summary>
    /// True for a datagram this process sent itself.
    /// </summary>
    public static bool IsFromUs(IPEndPoint from)
    {
      // A matching source port is not enough alone, so the address must also be loopback or one of
      // this host's addresses.
      if (from.Port != ((IPEndPoint) ourInstance.mySender.Client.LocalEndPoint).Port)
        return false;
      if (IPAddress.IsLoopback(from.Address))
        return true;
      foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
        if (address.Equals(from.Address))
          return true;
      return false;
    }

    public void AddPortListener(IPortListener listener, IPAddress address, int[] ports)
    {
      List<UdpClient> clients = new List<UdpClient>();
      lock (myListeners)
      {
        // Each call replaces the target of Send for every listener, not only this one.
        myAddress = address;
        myPorts = ports;
        myListeners[listener] = clients;
      }
      foreach (int port in ports)
      {
        try
        {
          UdpClient client = new UdpClient();
          // ReuseAddress is set before Bind so several processes on one machine can listen on the
          // same port.
          client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
          client.Client.Bind(new IPEndPoint(IPAddress.Any, port));
          clients.Add(client);
          Thread thread = new Thread(delegate() { Listen(listener, client); });
          thread.IsBackground = true;
          thread.Name = "SocketManager::" + port;
          thread.Start();
        }
        catch (SocketException e)
        {
          // A port that cannot be bound is skipped; the remaining ports are still tried.
          Logger.LogExceptionSilently(e);
        }
      }
    }

    public void RemovePortListener(IPortListener listener)
    {
      List<UdpClient> clients;
      lock (myListeners)
      {
        if (!myListeners.TryGetValue(listener, out clients))
          return;
        // The clients are closed outside the lock; a Receive blocked in Listen then throws and its
        // thread ends.
        myListeners.Remove(listener);
      }
      foreach (UdpClient client in clients)
        client.Close();
    }

    /// <summary>
    /// Sends the data to each port last listened on; failures are logged.
    /// </summary>
    public void Send(byte[] data)
    {
      foreach (int port in myPorts)
      {
        try
        {
          mySender.Send(data, data.Length, new IPEndPoint(myAddress, port));
        }
        catch (SocketException e)
        {
          Logger.LogExceptionSilently(e);
        }
      }
    }

    private static void Listen(IPortListener listener, UdpClient client)
    {
      try
      {
        // The flag is checked only between datagrams, so a stopped listener still waits for one
        // more datagram or for Close.
        while (listener.ContinueListening)
        {
          IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
          byte[] data = client.Receive(ref from);
          listener.OnBytesReceived(from, data);
        }
      }
      catch (SocketException)
      {
        // closed by RemovePortListener
      }
      catch (ObjectDisposedException)
      {
      }
    }
  }
}
