/*
 * Raised by KeyboardShortcut parsing for an unknown key or modifier name.
 */
using System;

namespace JetBrains.MelbeTra.ActionManagement
{
  public class KeyboardParseException : Exception
  {
    public KeyboardParseException(string message, Exception innerException)
      : base(message, innerException) {}
  }
}
