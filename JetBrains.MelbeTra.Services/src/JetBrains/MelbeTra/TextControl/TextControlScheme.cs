using System.Drawing;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// How a text control looks and behaves: its font and colors, whether it takes typing and
  /// whether it shows an error stripe.
  /// </summary>
  public class TextControlScheme
  {
    /// <summary>
    /// A plain editable text pane.
    /// </summary>
    public static TextControlScheme SIMPLE_TEXT_CONTROL
    {
      get { return new TextControlScheme(); }
    }

    private TextAttributes myAttributes = new TextAttributes(new FontAttributes(new Font(FontFamily.GenericMonospace, 10)),
                                                             SystemColors.WindowText, SystemColors.Window, Effect.EMPTY);
    private bool myReadOnly;
    private bool myHasErrorStripe;

    public TextAttributes Attributes
    {
      get { return myAttributes; }
      set { myAttributes = value; }
    }

    public bool ReadOnly
    {
      get { return myReadOnly; }
      set { myReadOnly = value; }
    }

    public bool HasErrorStripe
    {
      get { return myHasErrorStripe; }
      set { myHasErrorStripe = value; }
    }
  }

  /// <summary>
  /// Gives each caller a scheme of its own to change.
  /// </summary>
  public class TextControlSchemeManager
  {
    private static readonly TextControlSchemeManager ourInstance = new TextControlSchemeManager();

    public static TextControlSchemeManager Instance
    {
      get { return ourInstance; }
    }

    public TextControlScheme GetScheme()
    {
      return new TextControlScheme();
    }
  }

  public class TextAttributes
  {
    private readonly FontAttributes myFontAttributes;
    private readonly Color myForeColor;
    private readonly Color myBackColor;
    private readonly Effect myEffect;

    public TextAttributes(FontAttributes fontAttributes, Color foreColor, Color backColor, Effect effect)
    {
      myFontAttributes = fontAttributes;
      myForeColor = foreColor;
      myBackColor = backColor;
      myEffect = effect;
    }

    public FontAttributes FontAttributes
    {
      get { return myFontAttributes; }
    }

    public Color ForeColor
    {
      get { return myForeColor; }
    }

    public Color BackColor
    {
      get { return myBackColor; }
    }

    public Effect Effect
    {
      get { return myEffect; }
    }
  }

  public class FontAttributes
  {
    private readonly Font myFont;

    public FontAttributes(Font font)
    {
      myFont = font;
    }

    public Font Font
    {
      get { return myFont; }
    }
  }

  /// <summary>
  /// A decoration drawn over text; EMPTY draws none.
  /// </summary>
  public class Effect
  {
    public static readonly Effect EMPTY = new Effect();
  }
}
