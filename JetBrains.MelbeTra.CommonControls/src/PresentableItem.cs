using System.Collections.Generic;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// Rich text with images beside it, as a tab or a list shows an item. A change of the text or of
  /// the images calls UpdateItem, where a subclass tells its owner.
  /// </summary>
  public class PresentableItem : IPresentableItem, IPresentableItemImageOwner
  {
    private RichText myRichText;
    private readonly PresentableItemImageCollection myImages;

    public PresentableItem()
    {
      myImages = new PresentableItemImageCollection(this);
    }

    public PresentableItem(RichText richText) : this()
    {
      myRichText = richText;
    }

    /// <summary>
    /// The images given are the item's first ones; taking them tells no owner yet.
    /// </summary>
    public PresentableItem(RichText richText, IList<PresentableItemImage> images)
    {
      myRichText = richText;
      myImages = new PresentableItemImageCollection(this, new List<PresentableItemImage>(images));
    }

    public RichText RichText
    {
      get { return myRichText; }
      set
      {
        myRichText = value;
        UpdateItem();
      }
    }

    public PresentableItemImageCollection Images
    {
      get { return myImages; }
    }

    /// <summary>
    /// No text and no images.
    /// </summary>
    public void Clear()
    {
      myRichText = null;
      myImages.Clear();
      UpdateItem();
    }

    public void NotifyImageCollectionChanged()
    {
      UpdateItem();
    }

    protected virtual void UpdateItem()
    {
    }
  }
}
