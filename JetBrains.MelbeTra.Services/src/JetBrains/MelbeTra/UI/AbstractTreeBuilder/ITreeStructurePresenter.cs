namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// Shows an item in a node (text, images, data); called again whenever the node's item is updated. DisposeNode is
  /// called once when the node leaves the tree.
  /// </summary>
  public interface ITreeStructurePresenter
  {
    void UpdateNode(IAbstractTreeNode node, object item);
    void DisposeNode(IAbstractTreeNode node);
  }
}
