/*
 * Defines the base exception for version-control errors, with the three standard constructors, and
 * a subclass without a message that signals cancellation.
 */
using System;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  /// <summary> Base class for all version control exceptions.</summary>
  public class VcsException : Exception
  {
    public VcsException()
    {}

    public VcsException(string message)
      : base(message)
    {}

    public VcsException(string message, Exception inner)
      : base(message, inner)
    {}
  }

  public class VcsCancelException : VcsException
  {
    public VcsCancelException()
    {
    }
  }
}
