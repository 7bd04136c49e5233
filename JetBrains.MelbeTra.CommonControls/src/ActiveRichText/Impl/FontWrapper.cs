/*
 * Pairs a font with the Graphics it is measured on and caches the size of each character. This
 * way, layout and painting of the same text use identical widths. Dispose disposes the wrapped
 * font.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
  internal class FontWrapper : IDisposable
  {
    Graphics myGraphics;
    Font myFont;
    public Font Font { get { return myFont; }}
    Hashtable mySizesCache = new Hashtable();

    public FontWrapper(Font font, Graphics graphics)
    {
      if (font == null)
        throw new ArgumentNullException("font");

      if (graphics == null)
        throw new ArgumentNullException("graphics");

      myGraphics = graphics;
      myFont = font;
    }

    public SizeF GetCharacterSize(char c)
    {
      if (!mySizesCache.Contains(c))
      {
        // MeasureTrailingSpaces gives a space its real width rather than zero; the single range
        // covers the one character.
        StringFormat stringFormat = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
        stringFormat.SetMeasurableCharacterRanges(new CharacterRange[]{new CharacterRange(0, 1)});
        Region[] regions = myGraphics.MeasureCharacterRanges(new string(c, 1), 
          myFont,
          new RectangleF(0,0,float.MaxValue, float.MaxValue),
          stringFormat);

        // Stored per character, so later calls for the same character skip measuring.
        SizeF size = regions[0].GetBounds(myGraphics).Size;
        mySizesCache[c] = size;
        return size;
      }

      return (SizeF)mySizesCache[c];
    }

    public void Dispose()
    {
      myFont.Dispose();
    }
  }
}
