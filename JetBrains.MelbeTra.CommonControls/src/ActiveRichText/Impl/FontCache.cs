/*
 * Creates fonts for FontInfo values on one Graphics and keeps one FontWrapper per distinct
 * FontInfo, so equal infos share measured character sizes. The cache owns every font it creates
 * and disposes them all in Dispose.
 */
using System;
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI.Fonts;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
	internal class FontCache : IDisposable
	{
    private readonly Graphics myGraphics;
    private Hashtable myFonts = new Hashtable();

    public FontCache(Graphics graphics, Font defaultFont)
    {
      if (graphics == null)
        throw new ArgumentNullException("graphics");

      myGraphics = graphics;
    }

    public FontWrapper GetFont(FontInfo fontInfo)
    {
      if (fontInfo == null)
        throw new ArgumentNullException("fontInfo");

      // The lookup uses FontInfo value equality, so two separate but equal instances find the same
      // entry.
      FontWrapper result = myFonts[fontInfo] as FontWrapper;
      if (result == null)
      {
        Font font = CreateFont(fontInfo);
        result = new FontWrapper(font, myGraphics);
        myFonts.Add(fontInfo, result);
      }

      return result;
    }

    private static Font CreateFont(FontInfo fontInfo)
    {
      string fontName = fontInfo.FontName;
      // Underline is removed from the font because ActiveText draws it as a separate line.
      FontStyle fontStyle = fontInfo.FontStyle & ~FontStyle.Underline; 
      
      // A real font name uses the given size in pixels. A name starting with "@" takes its size
      // from a FontsManager font, so FontSize is ignored for it.
      if (!fontName.StartsWith("@")) // real font
      {
        float fontSize = fontInfo.FontSize;
        Logger.Assert(fontSize > 0, "fontSize > 0");
        
        return new Font(fontName, fontSize, fontStyle, GraphicsUnit.Pixel);
      }

      Font baseFont = null;
      switch(fontName)
      {
        case "@dialog":
          baseFont = FontsManager.Instance.DialogFont;
          break;

        case "@list":
          baseFont = FontsManager.Instance.ListFont;
          break;

        case "@editor":
          baseFont = FontsManager.Instance.EditorFont;
          break;

        case "@tip":
        case "@default":
          baseFont = FontsManager.Instance.TipFont;
          break;
        
      }
      // A new Font is built from the base font with the requested style, so disposing it leaves
      // the shared FontsManager font alone.
      return new Font(baseFont, fontStyle);
    }

    public void Dispose()
    {
      foreach (FontWrapper font in myFonts.Values)
      {
        font.Dispose();
      }
    }
  }
}
