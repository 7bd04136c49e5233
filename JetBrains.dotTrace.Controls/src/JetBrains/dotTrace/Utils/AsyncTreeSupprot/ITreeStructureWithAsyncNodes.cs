using System.Collections;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Utils.AsyncTreeSupprot
{
  /// <summary>
  /// A tree structure whose children can take long to work out; it reports the progress of that work.
  /// </summary>
  public interface ITreeStructureWithAsyncNodes : IAbstractTreeStructure
  {
    ICollection GetChildren(object item, IProgressIndicator progress);
  }

  /// <summary>
  /// A view whose tree opens nodes in the background (while AsynchronouslyTree is set).
  /// </summary>
  public interface IASyncControl
  {
    bool AsynchronouslyTree { get; set; }
  }
}
