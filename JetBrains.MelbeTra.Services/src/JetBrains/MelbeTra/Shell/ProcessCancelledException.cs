using System;

namespace JetBrains.MelbeTra.Shell
{
  /// <summary>
  /// Carries the given details, or the fixed text "Process is cancelled" when none are given.
  /// </summary>
  public class ProcessCancelledException : Exception
  {
    public ProcessCancelledException(string details) : base(details)
    {}
    
    public ProcessCancelledException() : base("Process is cancelled")
    {}
  }
}
