/*
 * Declares a two-value enumeration that chooses between a flat list and a tree layout for result
 * items.
 */
namespace JetBrains.MelbeTra.FindResultsView
{
  public enum FindResultsItemsDisplayMode
  {
    List = 0,
    Tree = 1
  }
}
