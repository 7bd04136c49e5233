using System.Collections;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// The model a tree builder shows: a root item and the children of each item. A rebuilt child that is equivalent
  /// to one shown before keeps its node (and the node's expansion); SaveItem is what the builder keeps for a node,
  /// RestoreItem gives the item back from it.
  /// </summary>
  public interface IAbstractTreeStructure
  {
    object Root { get; }
    ICollection GetChildren(object item);
    bool AreChildrenEquivalent(object child1, object child2);
    int GetChildEquivalenceHashCode(object child);
    object SaveItem(object item);
    object RestoreItem(object o);
    bool CanHaveChildren(object item);
    bool IsInitiallyExpanded(object item);

    /// <summary>
    /// When a node's children are first shown and there is only one, that child is expanded too.
    /// </summary>
    bool AutoExpandSingleChild { get; }
  }
}
