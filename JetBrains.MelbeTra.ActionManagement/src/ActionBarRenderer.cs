/*
 * Paints tool strips with a solid control-colored background and gives ActionStripSplitButton
 * items custom split-button drawing. Other items fall back to the base renderer. For a split
 * button, a hot fill and border covering the whole item come first. A pressed, open or checked
 * fill is then drawn over the button part or the whole item, followed by the splitter line and
 * finally the drop-down arrow. The fill helpers share one rule, UseSystemColors, to choose between
 * a vertical gradient and a solid highlight from the color table.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
namespace JetBrains.MelbeTra.ActionManagement
{
  public class ActionBarRenderer : ToolStripProfessionalRenderer
  {
    public ActionBarRenderer(ProfessionalColorTable professionalColorTable)
      : base(professionalColorTable)
    {
    }

    public ActionBarRenderer()
    {
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
      // Fills the whole strip before the base drawing runs, so any area the base leaves unpainted
      // shows the system control color.
      e.Graphics.FillRectangle(SystemBrushes.Control, new Rectangle(Point.Empty, e.ToolStrip.Size));
      base.OnRenderToolStripBackground(e);
    }

    protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
    {
      ActionStripSplitButton splitButton = e.Item as ActionStripSplitButton;
      if (splitButton == null)
      {
        // Items of any other type get the base renderer's plain button background, not its
        // split-button drawing.
        base.OnRenderButtonBackground(e);
        return;
      }
      Graphics g = e.Graphics;
      Rectangle bounds = new Rectangle(Point.Empty, splitButton.Size);

      // True when either the whole item or its button part is pressed or hovered; this value gates
      // both the hot fill and the splitter line.
      bool onOrPressed =
        splitButton.Pressed ||
        splitButton.ButtonPressed ||
        splitButton.Selected ||
        splitButton.ButtonSelected;
      if (onOrPressed)
      {
        // Drawn first so that the pressed or checked fills below paint over it.
        RenderItemInternal(e, true);
      }
      // The order of these branches matters: a pressed button part wins over an open drop-down,
      // which wins over a checked state.
      if (splitButton.ButtonPressed)
      {
        Rectangle fillRect = splitButton.ButtonBounds;
        // Shrinks the button part on every side except the one next to the splitter. With
        // left-to-right layout, bounds (0,0,20,22) become (1,1,19,20).
        Padding inflateBy = splitButton.RightToLeft ==
          RightToLeft.Yes ? new Padding(0, 1, 1, 1) : new Padding(1, 1, 0, 1);
        fillRect = DeflateRect(fillRect, inflateBy);
        RenderPressedButtonFill(g, fillRect);
      }
      else if (splitButton.Pressed)
      {
        RenderPressedGradient(e.Graphics, bounds);
      }
      else if (splitButton.CheckState != CheckState.Unchecked)
      {
        Rectangle fillRect = splitButton.ButtonBounds;
        if (splitButton.Selected)
        {
          RenderPressedButtonFill(g, fillRect);
        }
        else
        {
          RenderCheckedButtonFill(g, fillRect);
        }
        using (Pen borderPen = new Pen(ColorTable.ButtonSelectedBorder))
        {
          g.DrawRectangle(borderPen,
            fillRect.X,
            fillRect.Y,
            fillRect.Width,
            fillRect.Height - 1);

        }
      }
      Rectangle dropDownButtonBounds = splitButton.DropDownButtonBounds;

      if (onOrPressed)
      {
        // While the drop-down is open, the pressed gradient already covers the item, so the
        // splitter line is skipped.
        if (!splitButton.Pressed)
        {
          using (Brush backgroundBrush = new SolidBrush(ColorTable.ButtonSelectedBorder))
          {
            g.FillRectangle(backgroundBrush, splitButton.SplitterBounds);

          }
        }
      }

      // The arrow is drawn in every state, always in the system text color.
      DrawArrow(new ToolStripArrowRenderEventArgs(g, splitButton, dropDownButtonBounds, SystemColors.ControlText, ArrowDirection.Down));

    }

    /// <summary>
    /// Moves the rectangle's origin by the left and top padding and subtracts both horizontal and
    /// both vertical amounts from its size, without clamping. Padding (1,1,0,1) on (0,0,20,22)
    /// gives (1,1,19,20). The rectangle is a struct passed by value, so the caller's copy stays
    /// unchanged.
    /// </summary>
    public static Rectangle DeflateRect(Rectangle rect, Padding padding)
    {
      rect.X += padding.Left;
      rect.Y += padding.Top;
      rect.Width -= padding.Horizontal;
      rect.Height -= padding.Vertical;
      return rect;
    }

    private void RenderPressedGradient(Graphics g, Rectangle bounds)
    {
      // A gradient brush can't be built over an empty rectangle, so a zero-size area draws
      // nothing.
      if ((bounds.Width == 0) || (bounds.Height == 0))
      {
        return;
      }
      using (Brush backgroundBrush = new LinearGradientBrush(bounds, ColorTable.MenuItemPressedGradientBegin, ColorTable.MenuItemPressedGradientEnd, LinearGradientMode.Vertical))
      {
        g.FillRectangle(backgroundBrush, bounds);
      }

      using (Pen borderPen = new Pen(ColorTable.MenuBorder))
      {
        // Width and height are reduced by one because a one-pixel pen draws one pixel past the
        // given size.
        g.DrawRectangle(borderPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
      }
    }

    private void RenderCheckedButtonFill(Graphics g, Rectangle bounds)
    {
      if ((bounds.Width == 0) || (bounds.Height == 0))
      {
        return;
      }

      // Uses a gradient from the color table unless system colors apply, in which case a solid
      // highlight color is used.
      if (!this.UseSystemColors)
      {
        using (Brush backgroundBrush = new LinearGradientBrush(bounds, ColorTable.ButtonCheckedGradientBegin, ColorTable.ButtonCheckedGradientEnd, LinearGradientMode.Vertical))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }
      else
      {
        using (Brush backgroundBrush = new SolidBrush(ColorTable.ButtonCheckedHighlight))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }
    }

    private void RenderPressedButtonFill(Graphics g, Rectangle bounds)
    {
      if ((bounds.Width == 0) || (bounds.Height == 0))
      {
        return;
      }

      if (!this.UseSystemColors)
      {
        using (Brush backgroundBrush = new LinearGradientBrush(bounds, ColorTable.ButtonPressedGradientBegin, ColorTable.ButtonPressedGradientEnd, LinearGradientMode.Vertical))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }
      else
      {
        using (Brush backgroundBrush = new SolidBrush(ColorTable.ButtonPressedHighlight))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }
    }

    /// <summary>
    /// Chooses one fill, in order of priority: pressed, then selected, then the item's own back
    /// color when it differs from its owner's. A border is added only for the first two cases, and
    /// only when useHotBorder is set.
    /// </summary>
    private void RenderItemInternal(ToolStripItemRenderEventArgs e, bool useHotBorder)
    {
      Graphics g = e.Graphics;
      ToolStripItem item = e.Item;
      Rectangle bounds = new Rectangle(Point.Empty, item.Size);
      bool drawBorderAndBackground = false;

      if (item.Pressed)
      {
        RenderPressedButtonFill(g, bounds);
        drawBorderAndBackground = useHotBorder;
      }
      else if (item.Selected)
      {
        RenderSelectedButtonFill(g, bounds);
        drawBorderAndBackground = useHotBorder;
      }
      else if (item.Owner != null
        && item.BackColor != item.Owner.BackColor)
      {
        using (Brush backgroundBrush = new SolidBrush(item.BackColor))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }

      if (drawBorderAndBackground)
      { // re-draw the border
        using (Pen borderPen = new Pen(ColorTable.ButtonSelectedBorder))
        {
          g.DrawRectangle(borderPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }
      }
    }

    private void RenderSelectedButtonFill(Graphics g, Rectangle bounds)
    {
      if ((bounds.Width == 0) || (bounds.Height == 0))
      {
        return;
      }
      if (!this.UseSystemColors)
      {
        using (Brush backgroundBrush = new LinearGradientBrush(bounds, ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd, LinearGradientMode.Vertical))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }
      }
      else
      {
        using (Brush backgroundBrush = new SolidBrush(ColorTable.ButtonSelectedHighlight))
        {
          g.FillRectangle(backgroundBrush, bounds);
        }

      }
    }

    private bool UseSystemColors
    {
      get
      {
        // System colors are used either when the color table asks for them or when visual styles
        // are turned off.
        return this.ColorTable.UseSystemColors || !ToolStripManager.VisualStylesEnabled;
      }
    }

  }
}
