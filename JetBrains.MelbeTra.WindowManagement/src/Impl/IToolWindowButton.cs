namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// The button of a tool window on a side or floating panel (ToolWindowButton), which shows and
  /// hides the window.
  /// </summary>
  public interface IToolWindowButton
  {
  }
}
