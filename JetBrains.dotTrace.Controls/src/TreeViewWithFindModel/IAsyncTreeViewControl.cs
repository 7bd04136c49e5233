namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  /// <summary>
  /// A tree view that may open its nodes in the background; a find turns that off while it opens the path to a hit.
  /// </summary>
  public interface IAsyncTreeViewControl : ITreeViewControl
  {
    bool AsynchronouslyTree { get; set; }
  }
}
