using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// A caption's text, drawn in its owner control: along the rectangle, or turned down its side
  /// when not horizontal, cut short with "..." where it does not fit.
  /// </summary>
  public class CaptionText : IPreferredSize
  {
    private readonly Control myOwner;
    private string myText;
    private Font myFont;
    private Color myForeColor = SystemColors.ControlText;
    private bool myIsHorizontal;
    private Rectangle myRectangle;
    /// <summary>
    /// This stays empty until the constructor first measures the text.
    /// </summary>
    private Size myDesiredSize = Size.Empty;

    public event PreferredSizeHandler DesiredSizeChanged;

    public CaptionText(string text, Control owner, bool isHorizontal)
    {
      myText = text;
      myOwner = owner;
      // The owner's font is copied once. Later changes to owner.Font are not followed here.
      myFont = owner.Font;
      myIsHorizontal = isHorizontal;
      CalculateDesiredSize();
    }

    public string Text
    {
      // A null text reads as "".
      get { return myText == null ? "" : myText; }
      set
      {
        myText = value;
        CalculateDesiredSize();
      }
    }

    public Font Font
    {
      get { return myFont; }
      set
      {
        myFont = value;
        CalculateDesiredSize();
      }
    }

    public Color ForeColor
    {
      get { return myForeColor; }
      // Colour does not change the size, so there is no remeasuring here.
      set { myForeColor = value; }
    }

    public bool IsHorizontal
    {
      get { return myIsHorizontal; }
      set
      {
        myIsHorizontal = value;
        CalculateDesiredSize();
      }
    }

    /// <summary>
    /// Where the text is drawn in the owner.
    /// </summary>
    public Rectangle Rectangle
    {
      get { return myRectangle; }
      // Setting the rectangle does not remeasure, because DesiredSize is for the whole text, not
      // the space given.
      set { myRectangle = value; }
    }

    public Size DesiredSize
    {
      get { return myDesiredSize; }
      set
      {
        // The event fires only when the size really changes.
        if (myDesiredSize == value)
          return;
        myDesiredSize = value;
        if (DesiredSizeChanged != null)
          DesiredSizeChanged(this, value);
      }
    }

    /// <summary>
    /// The size of the whole text (its height across when not horizontal).
    /// </summary>
    public Size CalculateDesiredSize()
    {
      Size size;
      // A 1x1 bitmap supplies a Graphics to measure with outside of painting.
      using (Bitmap bitmap = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bitmap))
        size = CaptionUtil.GetStringRect(myText == null ? "" : myText, g, myFont);
      if (!myIsHorizontal)
        size = new Size(size.Height, size.Width);
      return DesiredSize = size;
    }

    public void Draw(Graphics g)
    {
      // Null text or a rectangle with no area draws nothing.
      if (myText == null || myRectangle.Width <= 0 || myRectangle.Height <= 0)
        return;
      // This is the room along the reading direction, which the text is cut to fit.
      int length = myIsHorizontal ? myRectangle.Width : myRectangle.Height;
      string text = CaptionUtil.CalculateString(myText, g, myFont, length);
      using (Brush brush = new SolidBrush(myOwner.Enabled ? myForeColor : SystemColors.GrayText))
      using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
      {
        // NoWrap keeps one line, centred across the rectangle.
        format.LineAlignment = StringAlignment.Center;
        if (!myIsHorizontal)
          format.FormatFlags |= StringFormatFlags.DirectionVertical;
        g.DrawString(text, myFont, brush, myRectangle, format);
      }
    }
  }
}
