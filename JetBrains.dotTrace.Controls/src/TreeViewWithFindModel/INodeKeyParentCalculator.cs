/*
 * Maps a node key to the key of its parent node.
 */
namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public interface INodeKeyParentCalculator
  {
    object GetParentKey (object key);
  }
}
