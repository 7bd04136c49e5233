/*
 * Holds the result of laying out FormattedText at a given size. It builds a FontCache on the given
 * Graphics and runs MarkupBuilder to get marked lines, each a list of parts with a measured width,
 * a font wrapper and text. The size is kept so callers can tell whether a layout is still valid.
 * Height sums the line heights, and FindPartAt maps a point relative to the layout origin to the
 * part under it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
  internal class TextMarkup
  {
    private readonly FormattedText myFormattedText;
    private readonly Size mySize;

    private FontCache myCache;
    private MarkedLine[] myLines;

    public FormattedText FormattedText
    {
      get { return myFormattedText; }
    }

    public FontCache Cache
    {
      get {return myCache;}
    }

    public MarkedLine[] Lines
    {
      get {return myLines;}
    }

    public Size Size
    {
      get { return mySize; }
    }

    public float Height
    {
      get
      {
        float result = 0;
        foreach (MarkedLine line in myLines)
        {
          result += line.Height;
        }

        return result;
      }
    }

    public TextMarkup(FormattedText formattedText, Graphics graphics, Size size, Font defaultFont)
    {
      if (formattedText == null)
        throw new ArgumentNullException("formattedText");
      if (graphics == null)
        throw new ArgumentNullException("graphics");

      myFormattedText = formattedText;
      mySize = size;

      // The cache, and with it every part's font, is tied to this Graphics.
      myCache = new FontCache(graphics, defaultFont);

      MarkupBuilder builder = new MarkupBuilder(formattedText, myCache, size);
      myLines = builder.Lines;
    }

    public MarkedPart FindPartAt(Point point)
    {
      float top = 0;
      int i = 0;
      // Walks down until the summed height reaches Y, so a point on a boundary belongs to the
      // upper line. With line heights 15 and 15: Y=20 gives the second line, Y=15 the first, and
      // Y=40 or Y<=0 nothing.
      while (point.Y > top && i < myLines.Length)
      {
        top += myLines[i++].Height;
      }

      if (i > myLines.Length || i == 0 || point.Y > top)
      {
        return null;
      }

      MarkedLine line = myLines[i-1];
      float left = 0;
      i = 0;
      // The same walk runs over part widths; a point right of the last part, or at X<=0, gives
      // null.
      while (point.X > left && i < line.Parts.Length)
      {
        left += line.Parts[i++].Width;
      }

      if (i > line.Parts.Length || i == 0 || point.X > left)
      {
        return null;
      }

      return line.Parts[i-1];
    }

    #region CLASSES

    public class MarkedLine
    {
      private MarkedPart[] myParts;
      private float myHeight;

      public MarkedPart[] Parts
      {
        get {return myParts;}
      }

      public float Height
      {
        get {return myHeight;}
      }

      public MarkedLine(MarkedPart[] parts, float height)
      {
        myParts = parts;
        myHeight = height;
      }
    }

    public class MarkedPart
    {
      private TextPart myTextPart;
      private float myWidth;
      private FontWrapper myFont;
      private string myText;
      public string Text { get { return myText; }}

      public TextPart TextPart
      {
        get { return myTextPart; }
      }

      public float Width
      {
        get { return myWidth; }
      }

      public FontWrapper Font
      {
        get {return myFont;}
      }

      public MarkedPart(TextPart textPart, float width, FontWrapper font, string text)
      {
        myTextPart = textPart;
        myWidth = width;
        myFont = font;
        myText = text;
      }
    }
    #endregion CLASSES
  }
}
