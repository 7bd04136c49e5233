/*
 * Item shown as rich text with images. IPresentableItemImageOwner gets notified through
 * NotifyImageCollectionChanged when an image collection changes.
 */
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface IPresentableItem
  {
    void Clear();

    RichText RichText { get; set; }

    PresentableItemImageCollection Images { get; }
  }

  public interface IPresentableItemImageOwner
  {
    void NotifyImageCollectionChanged();
  }
}
