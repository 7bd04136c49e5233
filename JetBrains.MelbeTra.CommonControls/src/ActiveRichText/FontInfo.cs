/*
 * Value describing a font by name, size and style, used as a key when caching fonts. Equals and
 * GetHashCode compare all three fields. Clone gives an independent copy, so a style can be changed
 * without touching the original. Because the fields are settable, an instance used as a key must
 * not change afterwards.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class FontInfo : ICloneable
  {
    public FontInfo(string fontName, float fontSize, FontStyle fontStyle)
    {
      myFontName = fontName;
      myFontSize = fontSize;
      myFontStyle = fontStyle;
    }

    private string myFontName;
    public string FontName
    {
      get { return myFontName; }
      set { myFontName = value; }
    }

    private float myFontSize;
    public float FontSize
    {
      get { return myFontSize; }
      set { myFontSize = value; }
    }

    private FontStyle myFontStyle;
    public FontStyle FontStyle
    {
      get { return myFontStyle; }
      set { myFontStyle = value; }
    }

    public override bool Equals(object obj)
    {
      FontInfo fontInfo = obj as FontInfo;
      return fontInfo != null && 
        fontInfo.FontName == FontName &&
        fontInfo.FontSize == FontSize &&
        fontInfo.FontStyle == FontStyle;
    }

    public override int GetHashCode()
    {
      return FontName.GetHashCode() + FontSize.GetHashCode()*23 + FontStyle.GetHashCode()*3715;
    }

    #region ICloneable Members

    public object Clone()
    {
      return new FontInfo(FontName, FontSize, FontStyle);
    }
    #endregion
  }
}
