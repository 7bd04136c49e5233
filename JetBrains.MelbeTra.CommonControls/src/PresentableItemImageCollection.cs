/*
 * Keeps an ordered list of item images and, when built with an owner, calls the owner's
 * NotifyImageCollectionChanged after every insert, replace, remove or clear. The Add overloads
 * wrap an Image in a new PresentableItemImage and pass it to Collection.Add, which goes through
 * InsertItem, so they notify as well. A collection built without an owner changes silently.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public class PresentableItemImageCollection : Collection<PresentableItemImage>
  {
    /// <summary>
    /// Null for the parameterless and list-only constructors, so each override checks it before
    /// notifying.
    /// </summary>
    private readonly IPresentableItemImageOwner myOwner;

    public PresentableItemImageCollection()
    {
    }

    public PresentableItemImageCollection(IList<PresentableItemImage> images) : base(images)
    {
    }

    public PresentableItemImageCollection(IPresentableItemImageOwner owner)
    {
      myOwner = owner;
    }

    public PresentableItemImageCollection(IPresentableItemImageOwner owner, IList<PresentableItemImage> images) : base(images)
    {
      myOwner = owner;
    }

    public void Add(Image image)
    {
      // Passing "" gives the same tooltip the constructor would make from null; a null image
      // throws ArgumentNullException here.
      Add(new PresentableItemImage(image, ""));
    }

    public void Add(Image image, string toolTipText)
    {
      Add(new PresentableItemImage(image, toolTipText));
    }

    public void Add(Image image, string toolTipText, ImagePlacement imagePlacement)
    {
      Add(new PresentableItemImage(image, toolTipText, imagePlacement));
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      if (myOwner != null)
      {
        myOwner.NotifyImageCollectionChanged();
      }
    }

    protected override void InsertItem(int index, PresentableItemImage item)
    {
      // The base change runs first, so the owner sees the updated contents when notified.
      base.InsertItem(index, item);
      if (myOwner != null)
      {
        myOwner.NotifyImageCollectionChanged();
      }
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      if (myOwner != null)
      {
        myOwner.NotifyImageCollectionChanged();
      }
    }

    protected override void SetItem(int index, PresentableItemImage item)
    {
      base.SetItem(index, item);
      if (myOwner != null)
      {
        myOwner.NotifyImageCollectionChanged();
      }
    }
  }
}
