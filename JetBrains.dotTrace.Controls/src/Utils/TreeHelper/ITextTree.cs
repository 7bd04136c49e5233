using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace Utils.TreeHelper
{
  /// <summary>
  /// A line of text for an item of a tree structure.
  /// </summary>
  public interface ITreeTextPresenter
  {
    string GetText(object item);
  }

  /// <summary>
  /// A view whose tree can be written out as text: its structure and the text of each item.
  /// </summary>
  public interface ITextTree
  {
    IAbstractTreeStructure TreeStructure { get; }
    ITreeTextPresenter TextTreePresenter { get; }
  }
}
