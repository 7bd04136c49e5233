using System;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.ExceptionReport
{
  /// <summary>
  /// What a product does with an exception that its submitter is given.
  /// </summary>
  public delegate void ExceptionHandler(UIApplicationShell shell, Exception e);

  /// <summary>
  /// The submitter of a product that reports to the issue tracker: the tracker's project key and
  /// component the reports go to, and the handler that takes each exception.
  /// </summary>
  public class JiraExceptionSubmitter : IExceptionSubmitter
  {
    private readonly string myProjectKey;
    private readonly string myComponent;
    private readonly ExceptionHandler myHandler;

    public JiraExceptionSubmitter(string projectKey, string component, ExceptionHandler handler)
    {
      myProjectKey = projectKey;
      myComponent = component;
      myHandler = handler;
    }
  }
}
