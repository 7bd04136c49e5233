using System.Net;

namespace JetBrains.MelbeTra.Shell
{
  public interface IPortListener
  {
    /// <summary>
    /// Read by the caller to decide whether to keep listening for more data.
    /// </summary>
    bool ContinueListening { get;}
    void OnBytesReceived(IPEndPoint from, byte[] data);
  }
}
