namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Interface to support switching the content 
  /// </summary>
  public interface IToolWindowContentHolder
  {
    /// <summary>
    /// Replaces the currently visible content
    /// </summary>
    /// <param name="content"></param>
    void ShowContent(IToolWindowContent content);

    /// <summary>
    /// Closes the content if the holder represents this content, returns value if the content has been closed
    /// In particular set of frame won't close if the frame is not holding this content
    /// </summary>
    /// <param name="content"></param>
    bool CloseContent(IToolWindowContent content);
    
    /// <summary>
    /// Requests the window to be visible and this content on top of that window
    /// </summary>
    /// <param name="content"></param>
    void ActivateContent(IToolWindowContent content);
  }
}
