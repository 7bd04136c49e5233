using System.Xml;

namespace JetBrains.ExceptionReport
{
  /// <summary>
  /// Sends an exception report to the product's issue tracker.
  /// </summary>
  public interface IExceptionSubmitter
  {
  }

  /// <summary>
  /// The tracker's answer to a report: the request it went to, whether that request already existed
  /// and was updated, and the request's description (state, fixedInBuild), null when not fetched.
  /// </summary>
  public class SubmissionResult
  {
    public readonly int ThreadId;
    public readonly bool IsUpdated;
    public readonly XmlDocument RequestDescription;

    public SubmissionResult(int threadId, bool isUpdated, XmlDocument requestDescription)
    {
      ThreadId = threadId;
      IsUpdated = isUpdated;
      RequestDescription = requestDescription;
    }
  }
}
