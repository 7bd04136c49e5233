/*
 * Paints the parts of a tab strip, using a ProfessionalColorTable for fills and
 * SystemColors.ButtonShadow for outlines. It draws the strip background, active and inactive tab
 * backgrounds, scroll arrows, page captions and small images. Each draw method returns without
 * painting when its bounds are empty. The alignment decides which edge gets the border line and
 * which way the gradients run. Only Top and Bottom are handled, and any other value makes the
 * methods that switch on it throw ArgumentOutOfRangeException. When myDrawTabCaps is set, the
 * active tab is drawn with trimmed corners.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  using System;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  

  public class TabStripRenderer
  {
    private readonly ProfessionalColorTable myColorTable;
    private TabStripPageAlignment myAlignment;
    private bool myDrawTabCaps;
    
    public TabStripRenderer (ProfessionalColorTable colorTable)
    {
      this.myColorTable = colorTable;
    }

    public TabStripRenderer (ProfessionalColorTable colorTable, TabStripPageAlignment alignment)
    {
      this.myColorTable = colorTable;
      this.myAlignment = alignment;
    }

    /// <summary>
    /// Draws the selected tab as a flat fill with an outline on the sides away from the strip's
    /// border line, leaving that side open. The left edge is drawn only for index 0, because each
    /// tab's right edge already separates it from the next tab.
    /// </summary>
    public  void DrawPageBackgroundActive (Graphics graphics, Rectangle bounds, int index)
    {
      if (bounds.IsEmpty) return;
      using (Brush brush = new SolidBrush (myColorTable.ToolStripGradientBegin))
        graphics.FillRectangle (brush, bounds);
      using (Pen pen = new Pen (SystemColors.ButtonShadow, 1))
        switch (myAlignment)
        {
          case TabStripPageAlignment.Top:
           
            // With caps on, the top line starts 2px in and stops 3px short of Right. For example,
            // X=10 and Width=50 (Right=60) give x 12..57 instead of 10..59, which frees the corner
            // pixels.
            graphics.DrawLine (pen,
              bounds.Left + (myDrawTabCaps ? 2 : 0), bounds.Top,
              bounds.Right - (myDrawTabCaps ? 3 : 1), bounds.Top);

            if (index == 0)
              graphics.DrawLine (pen,
                bounds.Left, bounds.Top + (myDrawTabCaps ? 2 : 0),
                bounds.Left, bounds.Bottom - 1);

            graphics.DrawLine (pen,
              bounds.Right - 1, bounds.Top + (myDrawTabCaps ? 2 : 0),
              bounds.Right - 1, bounds.Bottom - 1);

            // Each cap is a zero-length line at (Left+1, Top+1) and (Right-2, Top+1), inside the
            // corners that the shortened lines left open.
            if (myDrawTabCaps)
            {
              graphics.DrawLine (pen,
                bounds.Left + 1, bounds.Top + 1,
                bounds.Left + 1, bounds.Top + 1);

              graphics.DrawLine (pen,
                bounds.Right - 2, bounds.Top + 1,
                bounds.Right - 2, bounds.Top + 1);
            }

            break;
        
          // Mirrors Top. The outline runs along Bottom-1, and the side lines stop at Bottom-1, or
          // 3px above Bottom when caps are on.
          case TabStripPageAlignment.Bottom:
            graphics.DrawLine (pen,
              bounds.Left + (myDrawTabCaps ? 2 : 0), bounds.Bottom - 1,
              bounds.Right - (myDrawTabCaps ? 3 : 1), bounds.Bottom - 1);

            if (index == 0)
              graphics.DrawLine (pen,
                bounds.Left, bounds.Top,
                bounds.Left, bounds.Bottom - (myDrawTabCaps ? 3 : 1));

            graphics.DrawLine (pen,
              bounds.Right - 1, bounds.Top,
              bounds.Right - 1, bounds.Bottom - (myDrawTabCaps ? 3 : 1));

            if (myDrawTabCaps)
            {
              graphics.DrawLine (pen,
                bounds.Left + 1, bounds.Bottom - 2,
                bounds.Left + 1, bounds.Bottom - 2);

              graphics.DrawLine (pen,
                bounds.Right - 2, bounds.Bottom - 2,
                bounds.Right - 2, bounds.Bottom - 2);
            }
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Draws an unselected tab with a gradient fill, the strip's border line on the same edge as
    /// DrawBackground, and a right-edge line that separates it from the next tab.
    /// </summary>
    public void DrawPageBackground (Graphics graphics, Rectangle bounds, int index)
    {
      if (bounds.IsEmpty) return;
      
      Brush brush;
      switch (myAlignment)
      {
        case TabStripPageAlignment.Top:
          // For Top, the gradient runs from ToolStripGradientMiddle at the top to
          // ToolStripGradientBegin, the active tab's flat fill colour, at the bottom. For Bottom
          // the two colours are swapped.
          brush = new LinearGradientBrush (
            new Point (bounds.Left, bounds.Top - 1),
            new Point (bounds.Left, bounds.Bottom),
            myColorTable.ToolStripGradientMiddle,
            myColorTable.ToolStripGradientBegin);
          break;

        case TabStripPageAlignment.Bottom:
          brush = new LinearGradientBrush (
            new Point (bounds.Left, bounds.Top - 1),
            new Point (bounds.Left, bounds.Bottom),
            myColorTable.ToolStripGradientBegin,
            myColorTable.ToolStripGradientMiddle);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      // Disposes whichever brush the switch created once the fill is done.
      using (brush)
        graphics.FillRectangle (brush, bounds);

      // The pen is released in finally, so it is freed even when the alignment switch throws.
      Pen pen = new Pen (SystemColors.ButtonShadow, 1);
      try
      {
        switch (myAlignment)
        {
          case TabStripPageAlignment.Top:
            graphics.DrawLine (pen,
              bounds.Left, bounds.Bottom - 1,
              bounds.Right - 1, bounds.Bottom - 1);
            break;
          case TabStripPageAlignment.Bottom:
            graphics.DrawLine (pen,
              bounds.Left, bounds.Top,
              bounds.Right - 1, bounds.Top);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        graphics.DrawLine (pen,
          bounds.Right - 1, bounds.Top,
          bounds.Right - 1, bounds.Bottom - 1);
      }
      finally
      {
        if (pen != null)
          ((IDisposable) (pen)).Dispose();
      }
    }
    
    /// <summary>
    /// Draws a small filled triangle centred in bounds, using ControlDark when disabled. When
    /// hot-tracking, a selected-menu fill and border are painted underneath first.
    /// </summary>
    public void DrawArrow (Graphics graphics, Rectangle bounds,
            ArrowDirection direction, bool enabled, bool hotTrack)
    {
      if (bounds.IsEmpty) return;
      
      if (hotTrack)
      {
        using (Brush b = new SolidBrush (myColorTable.MenuItemSelected))
          graphics.FillRectangle (b, bounds);
        using (Pen p = new Pen(myColorTable.MenuItemBorder))
          graphics.DrawRectangle(p, bounds);
      }
      using (Brush b = new SolidBrush (
                     enabled ? SystemColors.ControlText : SystemColors.ControlDark))
      {
        Point middle = new Point(bounds.Left + bounds.Width/2,
                                bounds.Top + bounds.Height/2);
        // Odd widths move the centre one pixel right. For example, Left=0 and Width=15 give 7 + 1
        // = 8.
        middle.X += (bounds.Width % 2);
        Point[] pts;
        // Left and Right arrows span X±2 and Y±4. Up and Down span X-2..X+3 and three rows. Any
        // direction other than Left, Up or Right, including Down, gets the downward triangle.
        switch (direction)
        {
          case ArrowDirection.Left:
            pts = new Point[3] {
                new Point(middle.X+2, middle.Y-4),
                new Point(middle.X+2, middle.Y+4),
                new Point(middle.X-2, middle.Y)
              };
            break;
          case ArrowDirection.Up:
            pts = new Point[3] {
                new Point(middle.X-2, middle.Y+1),
                new Point(middle.X+3, middle.Y+1),
                new Point(middle.X, middle.Y-2)
              };
            break;
          case ArrowDirection.Right:
            pts = new Point[3] {
                new Point(middle.X-2, middle.Y-4),
                new Point(middle.X-2, middle.Y+4),
                new Point(middle.X+2, middle.Y)
              };
            break;
          default:
            pts = new Point[3] {
                new Point(middle.X-2, middle.Y-1),
                new Point(middle.X+3, middle.Y-1),
                new Point(middle.X, middle.Y+2)
              };
            break;
        }

        graphics.FillPolygon(b, pts);
      }
    }

    /// <summary>
    /// Fills the whole strip with ToolStripGradientMiddle and draws a border on the bottom row for
    /// Top or the top row for Bottom, the same line DrawPageBackground puts under inactive tabs.
    /// </summary>
    public void DrawBackground (Graphics graphics, Rectangle bounds)
    {
      if (bounds.IsEmpty) return;
      
      using (Brush brush = new SolidBrush (myColorTable.ToolStripGradientMiddle))
        graphics.FillRectangle (brush, bounds);

      using (Pen pen = new Pen (SystemColors.ButtonShadow, 1))
        switch (myAlignment)
        {
          case TabStripPageAlignment.Top:
            graphics.DrawLine (pen,
              bounds.Left, bounds.Bottom - 1,
              bounds.Right - 1, bounds.Bottom - 1);
            break;
          case TabStripPageAlignment.Bottom:
            graphics.DrawLine (pen,
              bounds.Left, bounds.Top,
              bounds.Right - 1, bounds.Top);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
    }

    public void DrawPresentableItem(Graphics g, Rectangle bounds,
              TabStripPage page, RenderParams renderParams)
    {
      if (bounds.IsEmpty) return;
      // This method only checks for empty bounds; PresentableItemRenderer lays out and paints the
      // page's caption and images.
      PresentableItemRenderer.Render (g, bounds, page, renderParams);
    }

    /// <summary>
    /// Draws the image at its own size, left-aligned and vertically centred. For example, a bounds
    /// height of 24 and a 16px image give a Y offset of (24-16)/2 = 4. Nothing clips an image
    /// larger than bounds.
    /// </summary>
    public void DrawImage (Graphics g, Rectangle bounds, Image image, bool hotTrack)
    {
      if (bounds.IsEmpty) return;
      
      Rectangle imageRect =
        new Rectangle (bounds.Left,
                       bounds.Top + (bounds.Height - image.Height) / 2,
                       image.Width, image.Height);

      if (hotTrack)
      {
        using (Brush brush = new SolidBrush (myColorTable.MenuItemSelected))
          g.FillRectangle (brush, imageRect);
        using (Pen pen = new Pen (myColorTable.MenuItemBorder))
        {
          // DrawRectangle covers Width+1 by Height+1 pixels, so the border rectangle is one
          // smaller to stay on the highlighted area.
          Rectangle hotTrackBorderRect =
            new Rectangle (imageRect.X, imageRect.Y,
                           imageRect.Width-1, imageRect.Height-1); 
          g.DrawRectangle (pen, hotTrackBorderRect);
        }
      }
      g.DrawImageUnscaled (image, imageRect);
    }
  }
}
