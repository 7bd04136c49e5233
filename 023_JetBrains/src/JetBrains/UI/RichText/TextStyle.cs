using System.Drawing;

namespace JetBrains.UI.RichText
{
  /// <summary>
  /// Font style and colours of a run of rich text. An empty foreground draws in the window text
  /// colour; an empty or transparent background is not filled.
  /// </summary>
  public struct TextStyle
  {
    public static readonly TextStyle DefaultStyle = new TextStyle(FontStyle.Regular, SystemColors.WindowText, Color.Transparent);

    private FontStyle myFontStyle;
    private Color myForegroundColor;
    private Color myBackgroundColor;

    public TextStyle(FontStyle fontStyle) : this(fontStyle, Color.Empty, Color.Empty)
    {
    }

    public TextStyle(FontStyle fontStyle, Color foregroundColor) : this(fontStyle, foregroundColor, Color.Empty)
    {
    }

    public TextStyle(FontStyle fontStyle, Color foregroundColor, Color backgroundColor)
    {
      myFontStyle = fontStyle;
      myForegroundColor = foregroundColor;
      myBackgroundColor = backgroundColor;
    }

    public FontStyle FontStyle
    {
      get { return myFontStyle; }
    }

    public Color ForegroundColor
    {
      get { return myForegroundColor; }
    }

    public Color BackgroundColor
    {
      get { return myBackgroundColor; }
    }
  }
}
