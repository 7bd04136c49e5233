/*
 * Carries the colours, style modifiers and padding that the renderer applies to one item.
 * Constructors that take no colour leave it as Color.Empty, which the renderer reads as keeping
 * the text's own colours, and constructors without modifiers leave them as the enum's zero value.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public class RenderParams
  {
    private RenderModifiers myModifiers;
    private Color myForeColor = Color.Empty;
    private Color myBackColor = Color.Empty;
    /// <summary>
    /// Empty returns this one shared instance; since its setters are public, every caller holding
    /// it sees the same object.
    /// </summary>
    private readonly static RenderParams myEmpty = new RenderParams();
    /// <summary>
    /// Pixel gap added once on each side that has images, between those images and the text.
    /// </summary>
    private int myPadding = 4;

    public RenderParams()
    {
    }

    public RenderParams(Color foreColor, Color backColor, RenderModifiers modifiers)
    {
      myModifiers = modifiers;
      myForeColor = foreColor;
      myBackColor = backColor;
    }

    public RenderParams(Color foreground, RenderModifiers modifiers)
    {
      myModifiers = modifiers;
      myForeColor = foreground;
    }

    public RenderParams(Color foreColor, Color backColor)
    {
      myForeColor = foreColor;
      myBackColor = backColor;
    }

    public RenderParams(Color foreground)
    {
      myForeColor = foreground;
    }

    public RenderParams(RenderModifiers modifiers)
    {
      myModifiers = modifiers;
    }

    public Color BackColor
    {
      get { return myBackColor; }
      set { myBackColor = value; }
    }

    public Color ForeColor
    {
      get { return myForeColor; }
      set { myForeColor = value; }
    }

    public RenderModifiers Modifiers
    {
      get { return myModifiers; }
      set { myModifiers = value; }
    }

    public static RenderParams Empty
    {
      get { return myEmpty; }
    }

    public int Padding
    {
      get { return myPadding; }
      set { myPadding = value; }
    }
  }
}
