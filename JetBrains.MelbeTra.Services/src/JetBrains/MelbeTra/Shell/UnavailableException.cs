using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// This exception is thrown whenever code wants to gain control but the internal framework
  /// refuses to allow it.
  /// </summary>
  public class UnavailableException : ApplicationException
  {
    /// <summary>
    /// Carries only a message; there is no inner-exception constructor.
    /// </summary>
    public UnavailableException(string message) : base(message)
    {}
  }
}
