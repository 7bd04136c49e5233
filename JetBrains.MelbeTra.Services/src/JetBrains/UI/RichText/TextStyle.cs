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

    /// <summary>
    /// A line drawn along the run in the effect colour.
    /// </summary>
    public enum EffectStyle
    {
      None,
      Underline
    }

    private FontStyle myFontStyle;
    private Color myForegroundColor;
    private Color myBackgroundColor;
    private EffectStyle myEffect;
    private Color myEffectColor;

    public TextStyle(FontStyle fontStyle) : this(fontStyle, Color.Empty, Color.Empty)
    {
    }

    public TextStyle(FontStyle fontStyle, Color foregroundColor) : this(fontStyle, foregroundColor, Color.Empty)
    {
    }

    public TextStyle(FontStyle fontStyle, Color foregroundColor, Color backgroundColor)
      : this(fontStyle, foregroundColor, backgroundColor, EffectStyle.None, Color.Empty)
    {
    }

    /// <summary>
    /// A style named by its font style ("Bold", "Italic", ...); "Slim" and other names are regular.
    /// </summary>
    public TextStyle(Color foregroundColor, Color backgroundColor, string styleName)
      : this(ParseFontStyle(styleName), foregroundColor, backgroundColor)
    {
    }

    private static FontStyle ParseFontStyle(string styleName)
    {
      foreach (string name in System.Enum.GetNames(typeof(FontStyle)))
        if (name == styleName)
          return (FontStyle) System.Enum.Parse(typeof(FontStyle), name);
      return FontStyle.Regular;
    }

    public TextStyle(FontStyle fontStyle, Color foregroundColor, Color backgroundColor, EffectStyle effect, Color effectColor)
    {
      myFontStyle = fontStyle;
      myForegroundColor = foregroundColor;
      myBackgroundColor = backgroundColor;
      myEffect = effect;
      myEffectColor = effectColor;
    }

    /// <summary>
    /// The same style in bold.
    /// </summary>
    public TextStyle GetBold()
    {
      return new TextStyle(myFontStyle | FontStyle.Bold, myForegroundColor, myBackgroundColor, myEffect, myEffectColor);
    }

    /// <summary>
    /// The same style in another foreground colour.
    /// </summary>
    public TextStyle GetColor(Color foregroundColor)
    {
      return new TextStyle(myFontStyle, foregroundColor, myBackgroundColor, myEffect, myEffectColor);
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

    public EffectStyle Effect
    {
      get { return myEffect; }
    }

    public Color EffectColor
    {
      get { return myEffectColor; }
    }
  }
}
