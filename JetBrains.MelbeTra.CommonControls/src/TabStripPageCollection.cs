/*
 * A page list tied to one TabStrip that keeps each page's owner in step with its membership and
 * brackets every change with strip notifications. Each overridden mutator calls
 * NotifyCollectionChanging with its change kind, applies the base change, raises its own event,
 * updates page owners, and then calls NotifyCollectionChanged with the same kind. Move calls the
 * base methods directly, skipping all of this, so it raises no events and leaves owners untouched.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  public class TabStripPageCollection : Collection<TabStripPage>
  {
    private TabStrip myTabStrip;

    public TabStripPageCollection (TabStrip tabStrip)
    {
      if (tabStrip == null)
        throw new ArgumentNullException ("tabStrip");
      this.myTabStrip = tabStrip;
    }

    /// <summary>
    /// Pages are added one at a time, so each one gets its own Changing/Changed pair and its own
    /// PageAdded event. A null items throws when foreach starts.
    /// </summary>
    public void AddRange (ICollection<TabStripPage> items)
    {
      foreach (TabStripPage item in items)
        Add (item);
    }
    protected override void ClearItems()
    {
      myTabStrip.NotifyCollectionChanging (TabStripPageCollection.CollectionChangeKind.Clear);
      // Owners are cleared before the base clear, while the pages can still be enumerated.
      foreach (TabStripPage page in this)
        page.SetOwner (null);
      base.ClearItems();
      if (PagesCleared != null)
        PagesCleared (this, EventArgs.Empty);
      myTabStrip.NotifyCollectionChanged (TabStripPageCollection.CollectionChangeKind.Clear);
    }

    protected override void InsertItem (int index, TabStripPage item)
    {
      myTabStrip.NotifyCollectionChanging (TabStripPageCollection.CollectionChangeKind.Insert);
      base.InsertItem (index, item);
      // PageAdded handlers run before SetOwner, so at that point the page's owner is not yet this
      // strip.
      if (PageAdded != null)
        PageAdded (this, new TabPageEventArgs (item));
      item.SetOwner (myTabStrip);
      myTabStrip.NotifyCollectionChanged (TabStripPageCollection.CollectionChangeKind.Insert);
    }

    protected override void RemoveItem (int index)
    {
      myTabStrip.NotifyCollectionChanging (TabStripPageCollection.CollectionChangeKind.Remove);
      TabStripPage item = base[index];
      base.RemoveItem (index);
      if (PageRemoved != null)
        PageRemoved (this, new TabPageEventArgs (index, item));
      item.SetOwner (null);
      myTabStrip.NotifyCollectionChanged (TabStripPageCollection.CollectionChangeKind.Remove);
    }

    protected override void SetItem (int index, TabStripPage item)
    {
      myTabStrip.NotifyCollectionChanging (TabStripPageCollection.CollectionChangeKind.Change);
      TabStripPage page = base[index];
      base.SetItem (index, item);
      if (PageChanged != null)
        PageChanged (this, new TabPageEventArgs (index, item));
      // The replaced page loses its owner and the new page gains it. When the same page is set at
      // its own index, this order leaves it owned.
      page.SetOwner (null);
      item.SetOwner (myTabStrip);
      myTabStrip.NotifyCollectionChanged (TabStripPageCollection.CollectionChangeKind.Change);
    }

    public void Move (TabStripPage page, int index)
    {
      int oldIndex = IndexOf (page);
      // Index is the position after removal. For example, with A,B,C, Move(A, 2) removes A to get
      // B,C and then inserts it to give B,C,A. A page not in the list gives IndexOf -1, and
      // base.RemoveItem(-1) throws ArgumentOutOfRangeException.
      if (oldIndex == index) return;
      base.RemoveItem (oldIndex);
      base.InsertItem (index, page);
    }

    public enum CollectionChangeKind
    {
      Clear,
      Remove,
      Insert,
      Change
    }

    public event TabPageEventHandler PageAdded;
    public event TabPageEventHandler PageRemoved;
    public event EventHandler PagesCleared;
    public event TabPageEventHandler PageChanged;
  }
}
