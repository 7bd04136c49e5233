using System;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Thrown when an operation is called on a node or element that does not support it, such as
  /// the generated parser entry points that only parsePrimaryFollow may build.
  /// </summary>
  public class IncorrectOperationException : Exception
  {
    public IncorrectOperationException( string message ) : base( message )
    {
    }
  }
}
