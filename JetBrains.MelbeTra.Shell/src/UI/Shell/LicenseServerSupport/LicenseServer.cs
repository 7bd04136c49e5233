using System;
using System.Xml.Serialization;

namespace JetBrains.UI.Shell.LicenseServerSupport
{
  /// <summary>
  /// Results are built only through Error or the static Success field; Error always sets Successful
  /// to false, with Exception null in the one-argument form.
  /// </summary>
  public struct LiceseServerResult
  {
    public readonly bool Successful;
    public readonly string Message;
    public readonly Exception Exception;

    public static LiceseServerResult Success;
    
    private LiceseServerResult(bool success, string message, Exception exception)
    {
      Successful = success;
      Message = message;
      Exception = exception;
    }

    public static LiceseServerResult Error(string message)
    {
      return new LiceseServerResult(false, message, null);
    }

    public static LiceseServerResult Error(string message, Exception e)
    {
      return new LiceseServerResult(false, message, e);
    }  
  }

  public enum ResponseCode
  {
    /// <summary>
    /// OK is zero, so a response made by a parameterless constructor reads as OK until ResponseCode
    /// is set.
    /// </summary>
    OK = 0,
    ERROR = 1,
    NETWORK_ERROR = 2
  };

#if false // repeat of AbstractResponse: the built copy is AbstractResponse.cs
  public abstract class AbstractResponse
  {
    public ResponseCode ResponseCode;
    public string Message;
    public long Salt;

    /// <summary>
    /// Leaves every field at its default: ResponseCode OK, Message null, Salt 0.
    /// </summary>
    protected AbstractResponse()
    {
    }

    protected AbstractResponse(ResponseCode responseCode, string message, long salt)
    {
      ResponseCode = responseCode;
      Message = message;
      Salt = salt;
    }
  }
#endif

  public class ObtainTicketResponse : AbstractResponse
  {
    public readonly string TicketId;
    public readonly string TicketProperties;
    /// <summary>
    /// Neither constructor sets this, so it stays 0 unless assigned; ToString prints it as
    /// milliseconds.
    /// </summary>
    public long ProlongationPeriod;

    public ObtainTicketResponse()
    {
    }

    public ObtainTicketResponse(string ticketId, ResponseCode responseCode, string ticketProperties, string message, long salt)
      : base(responseCode, message, salt)
    {
      TicketId = ticketId;
      TicketProperties = ticketProperties;
    }

    public override string ToString()
    {
      // A null Message or TicketId concatenates as empty text, so ToString does not throw on them.
      return "ObtainTicketResponse[" + ResponseCode + "," + TicketId + ", " + ProlongationPeriod + "ms, "+Message+"]";
    }
  }

  public class ProlongTicketResponse : AbstractResponse
  {
    public readonly string TicketId;

    public ProlongTicketResponse()
    {
    }

    public ProlongTicketResponse(ResponseCode responseCode, string message, long salt, string ticketId)
      : base(responseCode, message, salt)
    {
      TicketId = ticketId;
    }

    public override string ToString()
    {
      return "ProlongTicketResponse[" + ResponseCode + "," + TicketId + "]";
    }
  }

  public class ObtainPermanentTicketResponse : AbstractResponse
  {
    public string TicketId;
    public string TicketProperties;

    public ObtainPermanentTicketResponse()
    {
    }

    public ObtainPermanentTicketResponse(ResponseCode responseCode, string message, long salt, string ticketId, string ticketProperties)
      : base(responseCode, message, salt)
    {
      TicketId = ticketId;
      TicketProperties = ticketProperties;
    }

    public override string ToString()
    {
      return "ObtainTicketResponse[" + ResponseCode + "," + TicketId + ", " + Message + "]";
    }
  }

  public interface ILicenseServerClient
  {
    LiceseServerResult DetectLicenseServer();
    LiceseServerResult DetectLicenseServer(string serverUrl);
    LiceseServerResult ObtainFloatingTicket(string productFamily, int version, string edition);
    LiceseServerResult ReleaseFloatingTicket();
  }
}
