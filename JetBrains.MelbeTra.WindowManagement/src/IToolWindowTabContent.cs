namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Content shown as a tab. Closing a tab should ask CanClose first, and OnClosed is the callback
  /// after the content is closed.
  /// </summary>
  public interface IToolWindowTabContent: IToolWindowContent
  {
    /// <summary>
    /// If false than the corresponding tab won't be displayed with a close button and no button will be displayed
    /// </summary>
    bool Closeable { get; }

    /// <summary>
    /// Should break tab closing if returning false
    /// </summary>
    /// <returns></returns>
    bool CanClose();

    /// <summary>
    /// Callback method which is called when content is closed
    /// </summary>
    void OnClosed();
  }
}
