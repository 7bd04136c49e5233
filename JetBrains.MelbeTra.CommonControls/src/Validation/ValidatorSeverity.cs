namespace JetBrains.MelbeTra.CommonControls.Validation
{
  /// <summary>
  /// The possible error levels for validators.
  /// </summary>
  public enum ValidatorSeverity
  {
    /// <summary>
    /// Values rise with severity, so they can be compared to find the worst result.
    /// </summary>
    Warning = 1, ImportantWarning = 2, Error = 3
  }
}
