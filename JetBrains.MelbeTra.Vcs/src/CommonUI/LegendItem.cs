/*
 * Paints one legend entry: a sunken, colour-filled swatch and the entry's name. OnPaint measures
 * the name in the system menu font. When the control is wider than one and a half times the text,
 * it puts the swatch beside the name. Otherwise it stacks the swatch above the name. In both
 * layouts the swatch width is clamped to 10–60 pixels, and the whole group is centred in the
 * control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Vcs.CommonUI
{
  internal class LegendItem : UserControl
  {
    /////////////////////////////////////////////////////////////////////////////
    //  constants
    /////////////////////////////////////////////////////////////////////////////
    const int horzMarginBetweenColorAndName = 4;
    const int vertMarginBetweenColorAndName = 5;
    /// <summary>
    /// These bounds clamp the swatch width in both the side-by-side and the stacked layout.
    /// </summary>
    const int minColorWidth = 10, maxColorWidth = 60;
    
    /////////////////////////////////////////////////////////////////////////////
    //  member data
    /////////////////////////////////////////////////////////////////////////////
    readonly string myName;
    readonly Color myColor;

    /////////////////////////////////////////////////////////////////////////////
    //  construction
    /////////////////////////////////////////////////////////////////////////////
    public LegendItem(Color color, string name)
    {
      myColor = color;
      myName = name;

      // Double buffering, with all painting done in OnPaint, keeps the full repaint from
      // flickering; each repaint starts by clearing the background.
      SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | 
        ControlStyles.UserPaint, true);
    }

    /////////////////////////////////////////////////////////////////////////////
    //  overrides
    /////////////////////////////////////////////////////////////////////////////
    protected override void OnPaint(PaintEventArgs e)
    {
      using (SolidBrush b = new SolidBrush(SystemColors.Control))
        e.Graphics.FillRectangle(b, ClientRectangle);

      Font nameFont = SystemInformation.MenuFont;
      Size nameSize = e.Graphics.MeasureString(myName, nameFont).ToSize();


      Rectangle colorRect = new Rectangle();
      Point nameLoc = new Point();
      
      // Example: a name 40 pixels wide gets the side-by-side layout only when the control is wider
      // than 60 pixels.
      if (ClientRectangle.Width > (nameSize.Width*3)/2)
      {
        // horizontal
        int colorWidth = ClientRectangle.Width - nameSize.Width - horzMarginBetweenColorAndName;
        // The swatch takes the width left after the text and margin, then is clamped. For example,
        // a control 200 wide with text 40 wide gives 200−40−4 = 156, which is cut to 60.
        if (colorWidth < minColorWidth)
          colorWidth = minColorWidth;
        if (colorWidth > maxColorWidth)
          colorWidth = maxColorWidth;

        colorRect.Size = new Size(colorWidth, nameSize.Height);
        // Swatch, margin and text are centred together as one group. With width 200, text 40 and
        // swatch 60 the group is 104 wide, so it starts 48 pixels in. The text height is centred
        // vertically.
        colorRect.Location = new Point(ClientRectangle.Left + 
          (ClientRectangle.Width-(nameSize.Width+colorWidth+horzMarginBetweenColorAndName))/2,
          ClientRectangle.Top + (ClientRectangle.Height - nameSize.Height)/2);
        nameLoc = new Point(colorRect.Location.X + colorWidth + 
          horzMarginBetweenColorAndName, colorRect.Location.Y );

      }
      else 
      {
        // vertical
        int colorWidth = (nameSize.Width*2)/3;
        // In the stacked layout the swatch is two thirds of the text width, clamped the same way.
        // For example, text 30 wide gives a swatch 20 wide.
        if (colorWidth < minColorWidth)
          colorWidth = minColorWidth;
        if (colorWidth > maxColorWidth)
          colorWidth = maxColorWidth;

        // This offset centres swatch, 5-pixel gap and name vertically as one block. A control
        // shorter than that block gives a negative offset.
        int colorVertTopMargin = (ClientRectangle.Height-2*nameSize.Height-vertMarginBetweenColorAndName)/2;
        colorRect.Size = new Size(colorWidth, nameSize.Height);
        colorRect.Location = new Point(ClientRectangle.Left + (ClientRectangle.Width - colorWidth)/2, 
          ClientRectangle.Top + colorVertTopMargin);
        nameLoc = new Point(ClientRectangle.Left + (ClientRectangle.Width-nameSize.Width)/2,
          ClientRectangle.Top + colorVertTopMargin + nameSize.Height + vertMarginBetweenColorAndName);
      }

      ControlPaint.DrawBorder3D(e.Graphics, colorRect, Border3DStyle.Sunken);
      // The fill is inset one pixel on each side so the 3D border drawn around colorRect stays
      // visible.
      using(SolidBrush b = new SolidBrush(myColor))
        e.Graphics.FillRectangle(b, new Rectangle(colorRect.Left+1, colorRect.Top+1, 
          colorRect.Width-2, colorRect.Height-2));

      using(SolidBrush b = new SolidBrush(SystemColors.ControlText))
        e.Graphics.DrawString(myName, nameFont, b, nameLoc);
    }
  }
}
