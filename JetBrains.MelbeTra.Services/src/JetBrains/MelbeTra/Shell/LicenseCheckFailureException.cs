using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// An ApplicationException that carries only a message, with no added data.
  /// </summary>
  public class LicenseCheckFailureException : ApplicationException
  {
    public LicenseCheckFailureException(string message) : base(message)
    {}
  }
}
