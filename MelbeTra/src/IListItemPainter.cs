/*
 * Declares a painter tied to a CustomListBox that collects item descriptors, can be cleared, and
 * fits items to a width.
 */
using System;
using JetBrains.UI.Components.CustomListBox;

namespace MelbeTra
{
  public interface IListItemPainter : IItemPainter
  {
    CustomListBox ListBox { get; set; }

    void Add(IListItemDescriptor item);

    void Clear();

    bool ConstrainToWidth(int width, IntPtr hDC);
    void ResetConstraints();
  }
}
