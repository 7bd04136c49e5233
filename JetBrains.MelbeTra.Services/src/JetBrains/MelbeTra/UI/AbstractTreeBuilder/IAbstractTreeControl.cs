using System.Collections;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  public delegate void AbstractTreeNodeHandler(IAbstractTreeNode node);

  /// <summary>
  /// A tree control as a tree builder fills it. Its Root node is always there; while RootNodeVisible is false it is
  /// not shown and its children stand at the top. NodeExpanding is raised before a node opens, so its children can be
  /// made first.
  /// </summary>
  public interface IAbstractTreeControl
  {
    IAbstractTreeNode Root { get; }
    bool RootNodeVisible { get; set; }

    /// <summary>
    /// The builder that fills this control (it binds itself when made).
    /// </summary>
    AbstractTreeBuilder TreeBuilder { get; set; }

    IAbstractTreeNode AddNode(IAbstractTreeNode parent);

    /// <summary>
    /// Keeps the item a node shows with the node (before the presenter shows it there).
    /// </summary>
    void SetNodeItem(IAbstractTreeNode node, object item);
    void RemoveNode(IAbstractTreeNode node);
    void SetNodeIndex(IAbstractTreeNode node, int index);

    /// <summary>
    /// Whether the node shows an expander while its children are not made yet.
    /// </summary>
    void SetHasChildren(IAbstractTreeNode node, bool hasChildren);

    void SortChildren(IAbstractTreeNode parent, IComparer comparer);
    void BeginUpdate();
    void EndUpdate();

    event AbstractTreeNodeHandler NodeExpanding;
  }
}
