namespace JetBrains.dotTrace.Components
{
  /// <summary>
  /// A view that has a line to show in the status bar while it is the current one.
  /// </summary>
  public interface IStatusProvider
  {
    string Status { get; }
  }
}
