using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// A plain text tooltip over a tool area: a control's client area, a region or a rectangle, in the
  /// coordinates of the provider that made it.
  /// </summary>
  public class ToolTipInfo : ITooltipInfo
  {
    private readonly ITipPainter myPainter;
    private Region myArea;

    public ToolTipInfo(string text, Control control) : this(text, new Region(control.ClientRectangle))
    {
    }

    public ToolTipInfo(string text, Rectangle area) : this(text, new Region(area))
    {
    }

    public ToolTipInfo(string text, Region area)
    {
      myPainter = new TextTipPainter(text);
      myArea = area;
    }

    public ITipPainter Painter
    {
      get { return myPainter; }
    }

    public bool HitTestToolArea(Point pt)
    {
      return myArea.IsVisible(pt);
    }

    public void Dispose()
    {
      if (myArea != null)
      {
        myArea.Dispose();
        myArea = null;
      }
    }

    /// <summary>
    /// The text in the system's tooltip font, wrapped at the width it is constrained to.
    /// </summary>
    private class TextTipPainter : ITipPainter
    {
      private const int MARGIN = 2;
      private readonly string myText;
      private int myMaxWidth = int.MaxValue;

      public TextTipPainter(string text)
      {
        myText = text;
      }

      public int MaxWidth
      {
        get { return myMaxWidth; }
      }

      public void DrawTip(Graphics g, Rectangle rect)
      {
        using (Brush brush = new SolidBrush(SystemColors.InfoText))
          g.DrawString(myText, SystemInformation.MenuFont, brush, RectangleF.Inflate(rect, -MARGIN, -MARGIN));
      }

      public Size GetSize(Graphics g)
      {
        Size size = Size.Ceiling(g.MeasureString(myText, SystemInformation.MenuFont, myMaxWidth - 2 * MARGIN));
        return new Size(size.Width + 2 * MARGIN, size.Height + 2 * MARGIN);
      }

      public void ConstrainToWidth(int width)
      {
        if (myMaxWidth == width)
          return;
        myMaxWidth = width;
        if (SizeChanged != null)
          SizeChanged(this, EventArgs.Empty);
      }

      public event EventHandler SizeChanged;
      public event EventHandler Invalidated;
    }
  }
}
