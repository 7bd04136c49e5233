using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.RichText
{
  /// <summary>
  /// The font a rich text is drawn with and the style its text starts with.
  /// </summary>
  public class RichTextParameters
  {
    private Font myFont;
    private TextStyle myStyle;
    private bool myDrawEllipsis;

    public RichTextParameters() : this(Control.DefaultFont)
    {
    }

    public RichTextParameters(Font font) : this(font, new TextStyle(font.Style))
    {
    }

    public RichTextParameters(Color color, Font font) : this(font, new TextStyle(font.Style, color))
    {
    }

    public RichTextParameters(Font font, TextStyle style)
    {
      myFont = font;
      myStyle = style;
    }

    public RichTextParameters(Font font, TextStyle style, bool drawEllipsis) : this(font, style)
    {
      myDrawEllipsis = drawEllipsis;
    }

    public Font Font
    {
      get { return myFont; }
      set { myFont = value; }
    }

    public TextStyle Style
    {
      get { return myStyle; }
    }

    /// <summary>
    /// Text wider than its rectangle is drawn cut short with "..." at its end.
    /// </summary>
    public bool DrawEllipsis
    {
      get { return myDrawEllipsis; }
      set { myDrawEllipsis = value; }
    }
  }
}
