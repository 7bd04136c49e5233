/*
 * Lays out, draws, hit-tests and measures an item made of images and rich text. Render,
 * GetTextRectangle and HitTest share one layout: images go in collection order, LEFT ones stacking
 * inward from the left edge, RIGHT ones inward from the right edge, and the text takes the gap
 * left between them. Padding is added on a side only if that side got at least one image. FixImage
 * runs on every image before its size is used, and GetModifiedRichText supplies a styled copy of
 * the text for drawing and measuring.
 */
using System;
using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.CommonControls
{
  public static class PresentableItemRenderer
  {
    public static void Render(Graphics g, Rectangle bounds, IPresentableItem item, RenderParams renderParams)
    {
      if (bounds.IsEmpty)
        return;

      int left = bounds.Left;
      int right = bounds.Right;

      foreach (PresentableItemImage presentableImage in item.Images)
      {
        Image image = presentableImage.Image;
        FixImage(g, image);
        switch (presentableImage.Placement)
        {
          case ImagePlacement.LEFT:
            // Centres vertically: Top 10, Height 20, image height 16 gives y = 12.
            g.DrawImageUnscaled(image, left, bounds.Top + (bounds.Height - image.Height)/2, image.Width, image.Height);
            left += image.Width;
            break;
          case ImagePlacement.RIGHT:
            // The edge moves before drawing, so the first RIGHT image sits at the far right and
            // later ones go to its left.
            right -= image.Width;
            g.DrawImageUnscaled(image, right, bounds.Top + (bounds.Height - image.Height)/2, image.Width, image.Height);
            break;
          default:
            // Any placement other than LEFT or RIGHT throws here, as it does in GetTextRectangle
            // and HitTest.
            throw new ArgumentOutOfRangeException();
        }
      }

      // Example: Left 0, one 16-pixel left image, Padding 4 gives text starting at 20; with no
      // left image the text starts at 0.
      if (left > bounds.Left)
        left += renderParams.Padding;
      if (right < bounds.Right)
        right -= renderParams.Padding;

      RichText richText = GetModifiedRichText(item, renderParams);
      if (richText != null)
      {
        var size = Size.Ceiling(richText.GetSize(g));
        // The text box spans the whole gap and its own measured height, centred in bounds;
        // DrawClipped keeps it inside that box.
        var drawRect = new Rectangle(left, bounds.Top + (bounds.Height - size.Height)/2, right - left, size.Height);
        richText.DrawClipped(g, drawRect);
      }
    }

    public static Rectangle GetTextRectangle(Graphics g, Rectangle bounds, IPresentableItem item, RenderParams renderParams)
    {
      if (bounds.IsEmpty)
        return Rectangle.Empty;

      int left = bounds.Left;
      int right = bounds.Right;

      foreach (var presentableImage in item.Images)
      {
        Image image = presentableImage.Image;
        FixImage(g, image);
        switch (presentableImage.Placement)
        {
          case ImagePlacement.LEFT:
            left += image.Width;
            break;
          case ImagePlacement.RIGHT:
            right -= image.Width;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      if (left > bounds.Left)
        left += renderParams.Padding;
      if (right < bounds.Right)
        right -= renderParams.Padding;

      var textRectangle = new Rectangle(left, bounds.Top, right - left, bounds.Height);
      // With no Graphics the size comes from GetSize() without a device, and FixImage has left the
      // images unchanged.
      var textSize = g != null ? Size.Ceiling(item.RichText.GetSize(g)) : item.RichText.GetSize();
      // Width is capped at the text's measured width, so the rectangle covers only the text, not
      // the whole gap.
      textRectangle.Width = Math.Min(textRectangle.Width, textSize.Width);
      return textRectangle;
    }

    public static object HitTest(Graphics g, Point hitPoint, Rectangle bounds, IPresentableItem item, RenderParams renderParams, out Rectangle elementRect)
    {
      if (bounds.IsEmpty)
      {
        elementRect = Rectangle.Empty;
        return null;
      }

      int left = bounds.Left;
      int right = bounds.Right;

      foreach (var presentableImage in item.Images)
      {
        var image = presentableImage.Image;
        FixImage(g, image);
        switch (presentableImage.Placement)
        {
          case ImagePlacement.LEFT:
            elementRect = new Rectangle(left, bounds.Top, image.Width, bounds.Height);
            // The first image whose full-height column holds the point wins; elementRect then
            // holds that column.
            if (elementRect.Contains(hitPoint))
              return presentableImage;
            left += image.Width;
            break;
          case ImagePlacement.RIGHT:
            right -= image.Width;
            elementRect = new Rectangle(right, bounds.Top, image.Width, bounds.Height);
            if (elementRect.Contains(hitPoint))
              return presentableImage;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      if (left > bounds.Left)
        left += renderParams.Padding;
      if (right < bounds.Right)
        right -= renderParams.Padding;

      // Empty or null text is never hit, so a point in the gap then returns null.
      if (item.RichText != null && item.RichText.Length > 0)
      {
        elementRect = new Rectangle(left, bounds.Top, right-left, bounds.Height);
        if (elementRect.Contains(hitPoint))
        {
          var textSize = g != null ? Size.Ceiling(item.RichText.GetSize(g)) : item.RichText.GetSize();
          elementRect.Width = Math.Min(elementRect.Width, textSize.Width);
          // Returns the item's own text object, not the styled copy that Render draws.
          return item.RichText;
        }
      }

      elementRect = Rectangle.Empty;
      return null;
    }

    /// <summary>
    /// Width is text width plus every image width, and height is the tallest of text and images.
    /// Example: text 50x14, one left image 16x16, Padding 4 gives 70x16. Unlike the other methods,
    /// an unknown placement does not throw here.
    /// </summary>
    public static Size Measure(Graphics g, IPresentableItem item, RenderParams renderParams)
    {
      var size = Size.Empty;

      var modifierText = GetModifiedRichText(item, renderParams);
      var addPaddingFor = false;
      if (modifierText != null && !modifierText.IsEmpty())
      {
        size = g != null ? Size.Ceiling(modifierText.GetSize(g)) : modifierText.GetSize();
        // Padding counts only when there is text to separate from the images.
        addPaddingFor = true;
      }

      var hasLeft = false;
      var hasRight = false;
      foreach (var image in item.Images)
      {
        switch (image.Placement)
        {
          case ImagePlacement.LEFT:
            hasLeft = true;
            break;
          case ImagePlacement.RIGHT:
            hasRight = true;
            break;
        }
        var img = image.Image;
        FixImage(g, img);
        size = new Size(size.Width + img.Width, Math.Max(img.Height, size.Height));
      }

      if (hasLeft)
        size = new Size(size.Width + (addPaddingFor ? renderParams.Padding : 0), size.Height);
      if (hasRight)
        size = new Size(size.Width + (addPaddingFor ? renderParams.Padding : 0), size.Height);

      return size;
    }

    private static void FixImage(Graphics g, Image image)
    {
      if (g == null)
        return;

      // Only Bitmaps are changed, and the change is made on the shared image object itself.
      // Matching its resolution to the Graphics DPI lets the drawn size agree with the pixel Width
      // and Height the layout uses.
      if (image is Bitmap)
      {
        if (image.HorizontalResolution != g.DpiX || image.VerticalResolution != g.DpiY)
          ((Bitmap) image).SetResolution(g.DpiX, g.DpiY);
      }
    }

    private static RichText GetModifiedRichText(IPresentableItem item, RenderParams renderParams)
    {
      if (item.RichText != null)
      {
        // Works on a clone so the modifiers never change the item's stored text; each style spans
        // the whole text.
        var richText = item.RichText.Clone();
        if ((renderParams.Modifiers & RenderModifiers.Bold) != 0)
          richText.SetStyle(FontStyle.Bold, 0, richText.Length);
        if ((renderParams.Modifiers & RenderModifiers.Ellipsis) != 0)
          richText.Parameters.DrawEllipsis = true;
        if ((renderParams.Modifiers & RenderModifiers.Italic) != 0)
          richText.SetStyle(FontStyle.Italic, 0, richText.Length);
        if ((renderParams.Modifiers & RenderModifiers.Underline) != 0)
          richText.SetStyle(FontStyle.Underline, 0, richText.Length);
        if ((renderParams.Modifiers & RenderModifiers.Strikeout) != 0)
          richText.SetStyle(FontStyle.Strikeout, 0, richText.Length);
        // Color.Empty means keep the text's own colours.
        if (renderParams.ForeColor != Color.Empty)
          richText.SetForeColor(renderParams.ForeColor);
        if (renderParams.BackColor != Color.Empty)
          richText.SetBackgroundColor(renderParams.BackColor);
        return richText;
      }
      // Null here makes Render skip the text and leaves Measure with images only.
      return null;
    }
  }
}
