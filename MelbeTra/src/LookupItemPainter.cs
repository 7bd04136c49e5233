/*
 * Measures and draws lookup rows for a custom list box, where each row has an optional icon, a
 * name and a type text. Items are registered with Add, and GetSize and Draw do nothing for an
 * object that IsHandled does not find among them. With LeftAlign set, every type text starts at
 * one shared column placed after the widest name. That widest width is cached in myMaxWidth and
 * rebuilt lazily by GetSize after Add, Clear, ResetConstraints or ConstrainToWidth set it to -1.
 * ConstrainToWidth asks items to shorten their names to fit a width, and ResetConstraints undoes
 * that. ListBox must be set before GetSize or Draw, which read its item height, colors and focus.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell;
using JetBrains.UI.Components;
using JetBrains.UI.Components.CustomListBox;
using JetBrains.UI.RichText;

namespace MelbeTra {
  /// <summary>
  /// Paints lookup items in the ListBox.
  /// </summary>
  public class LookupItemPainter : IListItemPainter, IItemPainter {

    #region Constants

    /// <summary>
    /// Pixel gap between the name and the type text, used both when measuring rows and when placing
    /// the type column in Draw.
    /// </summary>
    private const int SPACING = 10;

    #endregion


    #region Fields

    private ArrayList myItems = new ArrayList();
    private CustomListBox myListBox;
    private bool myLeftAlign = false;
    /// <summary>
    /// Widest name text in pixels, used only when LeftAlign is set; -1 marks it stale so the next
    /// GetSize recomputes it.
    /// </summary>
    private int myMaxWidth = -1;

    #endregion


    #region Ctor/dtor

    public LookupItemPainter() {
    }

    #endregion


    #region Public interface

    public bool LeftAlign {
      get {
        return myLeftAlign;
      }
      set {
        myLeftAlign = value;
      }
    }

    /// <summary>
    /// Adds the item to the list of items painted by this painter.
    /// </summary>
    /// <param name="item">The item to add.</param>
    public void Add(IListItemDescriptor item) {
      // Only LookupListItem is accepted because every loop over myItems casts each entry to that
      // type.
      if (!(item is LookupListItem)) {
        throw new NotSupportedException("This painter supports only lookup items");
      }

      myItems.Add(item);
      // A new item may be wider than the cached maximum, so the cache is invalidated.
      myMaxWidth = -1;
    }

    public void Clear() {
      myItems.Clear();
      myMaxWidth = -1;
    }

    public void ResetConstraints() {
      foreach (LookupListItem item in myItems) {
        // Each item rebuilds its full name, undoing earlier ShrinkNameToWidth calls, so the cached
        // width is stale afterwards.
        item.CancelShrink();
      }

      myMaxWidth = -1;
    }

    public bool ConstrainToWidth(int width, IntPtr hDC) {
      bool constrained = true;

      foreach (LookupListItem item in myItems) {
        int typetextWidth = (int)item.TypeText.GetSize(hDC).Width;
        // Room for the name is the target width minus the type text, the spacing, the icon column
        // and the same 3-pixel margin GetSize adds; for width 300, type 80 and an 18-pixel icon
        // column that is 189. Every item is tried even after one fails, and the result is false if
        // any of them could not shrink enough.
        if (!item.ShrinkNameToWidth(width - typetextWidth - SPACING - CalculateOffset(item) - 3, hDC)) {
          constrained = false;
        }
      }

      myMaxWidth = -1;
      return constrained;
    }

    public CustomListBox ListBox {
      get {
        return myListBox;
      }
      set {
        myListBox = value;
      }
    }

    #endregion


    #region Implementation

    private void UpdateWidth(Graphics g)
    {
      // Rebuilds the maximum from zero over all items; the device context is taken and released
      // once per item.
      myMaxWidth = 0;

      // Calc width of lookup items.
      foreach (LookupListItem lookupItem in myItems)
      {
        IntPtr hDC = g.GetHdc();
        try
        {
          Size itemSize = lookupItem.RichText.GetSize(hDC).ToSize();
          myMaxWidth = Math.Max(myMaxWidth, itemSize.Width);
        }
        finally
        {
          g.ReleaseHdc(hDC);
        }
      }
    }

    #endregion


    #region IListItemPainter implementation

    /// <summary>
    /// Always returns null.
    /// </summary>
    public ListViewItem GetItemAt(ListView ListView, Point point) {
      // Not needed since we don't support ListViewItems
      return null;
    }

    public Size GetSize(object listViewItem, Graphics g) {
      if (!IsHandled(listViewItem)) {
        return new Size();
      }

      // The shared column needs the widest name, which is remeasured only when the cache was
      // invalidated.
      if (myLeftAlign && myMaxWidth == -1) {
        UpdateWidth(g);
      }

      IntPtr hDC = g.GetHdc();
      try {
        LookupListItem item = (LookupListItem)listViewItem;
        Size typeSize = item.TypeText.GetSize(hDC).ToSize();
        Size itemSize = item.RichText.GetSize(hDC).ToSize();
        Size res; 
        // Left-aligned rows all use the widest name width and take their height from the type
        // text; otherwise the row uses its own name's width and height, and in both cases it is at
        // least the list box item height.
        if (myLeftAlign) {
          res = new Size(myMaxWidth + SPACING + typeSize.Width,
              Math.Max(typeSize.Height, myListBox.ItemHeight));
        }
        else {
          res = new Size(itemSize.Width + SPACING + typeSize.Width,
              Math.Max(itemSize.Height, myListBox.ItemHeight));
        }

        // Adds the 3-pixel margin and the icon column; for a 120-pixel name, 60-pixel type and
        // 18-pixel icon column: 120 + 10 + 60 + 3 + 18 = 211.
        res.Width += 3 + CalculateOffset(listViewItem);

        return res;
      }
      finally {
        g.ReleaseHdc(hDC);
      }
    }

    public bool IsHandled(object item) {
      return myItems.Contains(item);
    }

    public void Draw(object item, Graphics g, Rectangle boundRect, bool drawSelected) {
      if (!IsHandled(item)) {
        return;
      }

      LookupListItem completionItem = (LookupListItem)item;

      // The item rectangle excludes the icon column; the content starts at its top-left with the
      // measured row height.
      Rectangle rect = CalculateItemRectangle(item, boundRect);
      Rectangle content = CalculateContentRectangle(item, g, rect);
      if (content.Height < rect.Height) {
        // Centers the text vertically: a 20-pixel row with 16-pixel content moves it down by 2.
        int adj = (rect.Height - content.Height) / 2;
        content.Y += adj;
      }
      // Clears the whole bound rectangle, icon area included, before drawing.
      g.FillRectangle(new SolidBrush(myListBox.BackColor), boundRect);

      RichText text = completionItem.RichText;
      RichText typetext = completionItem.TypeText;

      if (drawSelected) {
        Color y = Colors.ListSelectionBackColor(myListBox.Focused);

        // Clones so the selection colors change only these copies, not the texts stored in the
        // item for unselected drawing.
        text = (RichText)text.Clone();
        typetext = (RichText)typetext.Clone();
        g.FillRectangle(new SolidBrush(y), rect);
        text.SetColors(SystemColors.HighlightText, y);
        typetext.SetColors(SystemColors.HighlightText, y);
      }


      Image image = completionItem.Image;
      if (image != null) {
        // The icon is drawn at its own size before the clip is set, since the clip rectangle
        // excludes the icon column.
        g.DrawImage(image, boundRect.Left, boundRect.Top, image.Width, image.Height);
      }

      Region origClip = g.Clip;
      // Confines the texts to the item rectangle; the clip is restored after drawing.
      g.SetClip(rect);

      IntPtr hDC = g.GetHdc();
      try {
        text.Draw(hDC, content);
        // Without LeftAlign the type text is pushed flush to the right edge of the bound
        // rectangle. With it, the type starts myMaxWidth + SPACING after the name's start, so
        // content.X 18 and a widest name of 150 give 178.
        if (!myLeftAlign) {
          int typeWidth = typetext.GetSize(hDC).ToSize().Width;
          int x = boundRect.Right - typeWidth;
          content.X = x;
          content.Width = typeWidth;
        } else {
          int maxNameWidth = myMaxWidth;
          int x = maxNameWidth + SPACING;
          content.X += x;
          content.Width = (boundRect.Width) - content.X;
        }

        typetext.Draw(hDC, content);
      }
      finally {
        g.ReleaseHdc(hDC);
      }

      // Restores the original clip so later painting with the same Graphics is not confined to
      // this row.
      g.SetClip(origClip, CombineMode.Replace);

      // The dotted frame marks the selected row only while the list has focus.
      if (drawSelected && myListBox.Focused) {
        DrawDottedRectangle(g, rect);
      }
    }

    #endregion

    private Rectangle CalculateItemRectangle(object item, Rectangle boundRect) {
      Rectangle result = boundRect;
      int width = CalculateOffset(item);
      result.X += width;
      result.Width -= width;
      return result;
    }

    /// <summary>
    /// Width of the icon column: the item's image width plus 2, or the typical model icon width
    /// plus 2 when it has no image, so rows with and without icons line up.
    /// </summary>
    private int CalculateOffset(object item) {
      LookupListItem lookupItem = (LookupListItem)item;
      Image image = lookupItem.Image;
      if (image != null) {
        return image.Width + 2;
      }
      return Shell.Instance.ModelIconsManager.TypicalImageSize.Width + 2;
    }

    private Rectangle CalculateContentRectangle(object item, Graphics g, Rectangle rect) {
      Rectangle result = new Rectangle(rect.Location, GetSize(item, g));
      // Uses the measured height from GetSize but stretches the width to the whole item rectangle.
      result.Width = rect.Width;
      return result;
    }

    private void DrawDottedRectangle(Graphics g, Rectangle rect) {
      Pen pen = new Pen(new HatchBrush(HatchStyle.Percent50, SystemColors.Highlight, Color.Black));
      // GDI+ DrawRectangle covers one extra pixel in each direction, so the height is reduced to
      // keep the bottom edge inside the row.
      rect.Height -= 1;
      g.DrawRectangle(pen, rect);
    }
  }
}
