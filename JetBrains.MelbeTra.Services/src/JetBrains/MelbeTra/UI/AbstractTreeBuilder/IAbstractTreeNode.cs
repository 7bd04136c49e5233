using System.Collections;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// A node of a tree control that an AbstractTreeBuilder fills: its parent (null at the root), its child nodes, and
  /// whether it is expanded.
  /// </summary>
  public interface IAbstractTreeNode
  {
    IAbstractTreeNode Parent { get; }
    ICollection Children { get; }
    bool Expanded { get; set; }
  }
}
