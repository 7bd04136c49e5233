using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// A node that shows rich text after a row of images.
  /// </summary>
  public interface IPresentableTreeNode
  {
    RichText RichText { get; set; }
    void AddImage(Image image);

    /// <summary>
    /// Removes the text and the images.
    /// </summary>
    void ClearAll();
  }
}
