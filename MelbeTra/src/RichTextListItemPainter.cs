using System;
using System.Collections;
using System.Drawing;
using JetBrains.UI.Components;
using JetBrains.UI.Components.CustomListBox;
using JetBrains.UI.RichText;

namespace MelbeTra
{
  /// <summary>
  /// Paints list items that describe themselves (IListItemDescriptor): the item's image, then its
  /// rich text; a selected item in the selection colours. Subclasses may change how the image is
  /// drawn.
  /// </summary>
  public class RichTextListItemPainter : IListItemPainter
  {
    private const int IMAGE_SPACING = 2;

    private ArrayList myItems = new ArrayList();
    private CustomListBox myListBox;

    public CustomListBox ListBox
    {
      get { return myListBox; }
      set { myListBox = value; }
    }

    public void Add(IListItemDescriptor item)
    {
      myItems.Add(item);
    }

    public void Clear()
    {
      myItems.Clear();
    }

    /// <summary>
    /// Rich text is not shortened, so only items that already fit are within the width.
    /// </summary>
    public bool ConstrainToWidth(int width, IntPtr hDC)
    {
      foreach (IListItemDescriptor item in myItems)
        if (ImageWidth(item) + (int) item.RichText.GetSize(hDC).Width > width)
          return false;
      return true;
    }

    public void ResetConstraints()
    {
    }

    public bool IsHandled(object item)
    {
      return myItems.Contains(item);
    }

    public Size GetSize(object item, Graphics g)
    {
      IListItemDescriptor descriptor = (IListItemDescriptor) item;
      IntPtr hDC = g.GetHdc();
      try
      {
        Size textSize = descriptor.RichText.GetSize(hDC).ToSize();
        int height = textSize.Height;
        if (descriptor.Image != null)
          height = Math.Max(height, descriptor.Image.Height);
        if (myListBox != null)
          height = Math.Max(height, myListBox.ItemHeight);
        return new Size(ImageWidth(descriptor) + textSize.Width, height);
      }
      finally
      {
        g.ReleaseHdc(hDC);
      }
    }

    public void Draw(object item, Graphics g, Rectangle boundRect, bool drawSelected)
    {
      IListItemDescriptor descriptor = (IListItemDescriptor) item;
      RichText text = descriptor.RichText;
      Color back = myListBox == null ? SystemColors.Window : myListBox.BackColor;
      if (drawSelected)
      {
        back = Colors.ListSelectionBackColor(myListBox != null && myListBox.Focused);
        // The text is cloned so the selection colours stay off the item's own text.
        text = text.Clone();
        text.SetColors(SystemColors.HighlightText, back);
      }
      using (Brush brush = new SolidBrush(back))
        g.FillRectangle(brush, boundRect);

      if (descriptor.Image != null)
        DrawIcon(g, descriptor.Image, boundRect, item);

      int offset = ImageWidth(descriptor);
      Rectangle textRect = new Rectangle(boundRect.X + offset, boundRect.Y, boundRect.Width - offset, boundRect.Height);
      IntPtr hDC = g.GetHdc();
      try
      {
        text.Draw(hDC, textRect);
      }
      finally
      {
        g.ReleaseHdc(hDC);
      }
    }

    protected virtual void DrawIcon(Graphics g, Image icon, Rectangle boundRect, object item)
    {
      g.DrawImage(icon, boundRect.Left, boundRect.Top, icon.Width, icon.Height);
    }

    private static int ImageWidth(IListItemDescriptor item)
    {
      return item.Image == null ? 0 : item.Image.Width + IMAGE_SPACING;
    }
  }
}
