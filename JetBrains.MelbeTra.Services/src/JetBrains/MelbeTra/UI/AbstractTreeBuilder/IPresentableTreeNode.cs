using System.Drawing;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// A node that shows rich text between rows of images.
  /// </summary>
  public interface IPresentableTreeNode : IAbstractTreeNode
  {
    RichText RichText { get; set; }
    void AddImage(Image image);

    /// <summary>
    /// An image before (LEFT) or after (RIGHT) the text, with the tip shown while the mouse is over it (or null).
    /// </summary>
    void AddImage(ImagePlacement placement, Image image, string toolTip);

    /// <summary>
    /// Removes the text and the images.
    /// </summary>
    void ClearAll();
  }
}
