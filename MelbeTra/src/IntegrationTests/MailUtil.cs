using System.Web.Mail;
using System.Xml;

namespace MelbeTra.IntegrationTests
{
  /// <summary>
  /// Mails the results of an integration test run as the run's configuration says:
  /// &lt;EMailConfig smtpServer="..." from="..." to="..." subject="..."/&gt;; the subject tells
  /// whether the run passed.
  /// </summary>
  public sealed class MailUtil
  {
    private MailUtil()
    {}

    public static void SendEMail(XmlElement mailConfig, string body, MailFormat format, bool success)
    {
      MailMessage message = new MailMessage();
      message.From = mailConfig.GetAttribute("from");
      message.To = mailConfig.GetAttribute("to");
      message.Subject = mailConfig.GetAttribute("subject") + (success ? " - passed" : " - FAILED");
      message.Body = body;
      message.BodyFormat = format;
      SmtpMail.SmtpServer = mailConfig.GetAttribute("smtpServer");
      SmtpMail.Send(message);
    }
  }
}
