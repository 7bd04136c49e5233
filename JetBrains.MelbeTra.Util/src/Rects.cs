using System.Drawing;
using System.Windows.Forms;
using JetBrains.UI;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// General methods for working with rects.
  /// </summary>
  public static class Rects
  {
    /// <summary>
    /// Divides rectangle into 4 parts.
    /// </summary>
    /// <param name="rect">Rectangle to divide.</param>
    /// <param name="dim">Dimensions as produced by BorderSize(bool).</param>
    /// <returns>Rects in clockwise or any.</returns>
    public static Rectangle[] GetBorder(Rectangle rect, Size dim)
    {
      // When the rectangle is too small for two border strips in a dimension, it comes back whole
      // as the only piece. Example: width 3 with dim width 2 fails, since 4 is needed.
      if (rect.Size.IsEmpty || rect.Width < dim.Width*2 || rect.Height < dim.Height*2)
        return new Rectangle[] {rect}; // don't divide subsequently, do not have valid type

      // The strips run top, right, bottom, left in a pinwheel, so each corner belongs to exactly
      // one piece and none overlap. Example: (0,0,10,10) with dim 2×2 gives top (2,0,8,2), right
      // (8,2,2,8), bottom (0,8,8,2) and left (0,0,2,8).
      return new Rectangle[] {
        new Rectangle(new Point(rect.Left + dim.Width, rect.Top), new Size(rect.Width - dim.Width, dim.Height)),
        new Rectangle(new Point(rect.Right - dim.Width, rect.Top + dim.Height), new Size(dim.Width, rect.Height - dim.Height)),
        new Rectangle(new Point(rect.Left, rect.Bottom - dim.Height), new Size(rect.Width - dim.Width, dim.Height)),
        new Rectangle(new Point(rect.Left, rect.Top), new Size(dim.Width, rect.Height - dim.Height))
        };
    }

    /// <summary>
    /// Inflates source by specfied parameters of coordinates inflate.
    /// </summary>
    public static Rectangle Inflate(Rectangle source, int left, int top, int right, int bottom)
    {
      return Rectangle.FromLTRB(source.Left - left, source.Top - top, source.Right + right, source.Bottom + bottom);
    }

    /// <summary>
    /// Deflate source by specfeid parameters.
    /// </summary>
    public static Rectangle Deflate(Rectangle source, int left, int top, int right, int bottom)
    {
      // The result is not clamped. If left plus right exceeds the width, the width goes negative:
      // width 10 deflated by 6 and 6 gives -2.
      return Rectangle.FromLTRB(source.Left + left, source.Top + top, source.Right - right, source.Bottom - bottom);
    }

    /// <summary>
    /// Inflates source by specified size.
    /// </summary>
    /// <param name="source">Rectangle to inflate.</param>
    /// <param name="size">Size parameter.</param>
    /// <returns>Inflated rectangle.</returns>
    public static Rectangle Inflate(Rectangle source, Size size)
    {
      return Rectangle.FromLTRB(source.Left - size.Width, source.Top - size.Height, source.Right + size.Width, source.Bottom + size.Height);
    }

    /// <summary>
    /// Deflates Rectangle by specified width and height.
    /// </summary>
    /// <param name="source">Source rect.</param>
    /// <param name="size">Size to deflate.</param>
    /// <returns>Deflated rect.</returns>
    public static Rectangle Deflate(Rectangle source, Size size)
    {
      // Each amount applies to both opposite sides, so the width changes by twice size.Width.
      return Rectangle.FromLTRB(source.Left + size.Width, source.Top + size.Height, source.Right - size.Width, source.Bottom - size.Height);
    }

    /// <summary>
    /// Docks rectangle in the specified area, according to style.
    /// </summary>
    /// <param name="space">Space to be docked into.</param>
    /// <param name="dockstyle">Dock style.</param>
    /// <param name="size">Dock size.</param>
    /// <returns>Resulting rectangle, docked into given rectangle.</returns>
    /// <remarks>
    /// Space params are changed to the space left.
    /// This function does not guarantee that returned rectangle will be located in the space.
    /// </remarks>
    public static Rectangle Dock(ref Rectangle space, DockStyle dockstyle, int size)
    {
      // The sign is checked here so the error reports the int. The same value is then used for
      // both width and height.
      if (size < 0)
        throw new System.ArgumentOutOfRangeException("size", size, "The size must be non-negative.");

      return Dock(ref space, dockstyle, new Size(size, size));
    }

    /// <summary>
    /// Docks rectangle in the specified area, according to style.
    /// </summary>
    /// <param name="space">Space to be docked into.</param>
    /// <param name="dockstyle">Dock style.</param>
    /// <param name="size">Dock size.</param>
    /// <returns>Resulting rectangle, docked into given rectangle.</returns>
    /// <remarks>
    /// Space params are changed to the space left.
    /// This function does not guarantee that returned rectangle will be located in the space.
    /// </remarks>
    public static Rectangle Dock(ref Rectangle space, DockStyle dockstyle, Size size)
    {
      if (!IsNormalized(size))
        throw new System.ArgumentOutOfRangeException("size", size, "The size dimensions must be non-negative.");

      // A collapsed space yields a zero-size rectangle at its location and is left unchanged, for
      // every dock style.
      if (space.Height <= 0 || space.Width <= 0)
        return new Rectangle(space.Location, Size.Empty);

      Rectangle dock;

      switch (dockstyle)
      {
        case DockStyle.Bottom:
          // Height shrinks first, so location plus the new height is the docked strip's top.
          // Example: space (0,0,100,50) with height 10 leaves space height 40 and docks at y 40.
          // Sizes larger than the space are not clamped, so the space then goes negative.
          space.Height -= size.Height;
          return new Rectangle(space.Location + new Size(0, space.Height), new Size(space.Width, size.Height));

        // Fill takes the whole space regardless of size and leaves it with zero size at the same
        // location.
        case DockStyle.Fill:
          dock = space;
          space.Size = Size.Empty;
          return dock;

        case DockStyle.Left:
          // The strip is taken before space moves. Swapping these steps would place it at the
          // shifted X instead of the old left edge.
          dock = new Rectangle(space.Location, new Size(size.Width, space.Height));

          space.Width -= size.Width;
          space.X += size.Width;
          return dock;

        case DockStyle.None:
          throw new System.ArgumentOutOfRangeException("dockstyle", dockstyle, "Don't know how to “None”-dock.");

        case DockStyle.Right:
          space.Width -= size.Width;
          return new Rectangle(space.Location + new Size(space.Width, 0), new Size(size.Width, space.Height));

        case DockStyle.Top:
          dock = new Rectangle(space.Location, new Size(space.Width, size.Height));

          space.Height -= size.Height;
          space.Y += size.Height;
          return dock;

        // This catches values outside the enum; None is rejected above with its own message.
        default:
          throw new System.ArgumentOutOfRangeException("dockstyle");
      }
    }

    /// <summary>
    /// Checks if the given size contains any non-positive dimension.
    /// </summary>
    /// <param name="size">Size to test.</param>
    /// <returns>If size is collapsed.</returns>
    public static bool IsCollapsed(Size size)
    {
      // Unlike IsEmptyArea, negative dimensions count too: width -3 is collapsed but not an empty
      // area.
      return size.Width <= 0 || size.Height <= 0;
    }

    /// <summary>
    /// Checks if the given rectangle contains any non-positive dimension.
    /// </summary>
    /// <param name="rect">Rectangle to test.</param>
    /// <returns>If rect is collapsed.</returns>
    public static bool IsCollapsed(Rectangle rect)
    {
      return rect.Width <= 0 || rect.Height <= 0;
    }

    /// <summary>
    /// Checks if the given size is not negative.
    /// </summary>
    /// <param name="size">Size to test.</param>
    /// <returns>True, if no dimension is negative.</returns>
    public static bool IsNormalized(Size size)
    {
      return size.Width >= 0 && size.Height >= 0;
    }

    /// <summary>
    /// Checks if the given rectangle is not negative.
    /// </summary>
    /// <param name="rect">Rectangle to test.</param>
    /// <returns>True, if no dimension is negative.</returns>
    public static bool IsNormalized(Rectangle rect)
    {
      return rect.Width >= 0 && rect.Height >= 0;
    }

    /// <summary>
    /// Check if rectangle encloses nothing.
    /// </summary>
    /// <param name="size">Rectangle size.</param>
    /// <returns>Whether rectangle is empty.</returns>
    public static bool IsEmptyArea(Size size)
    {
      return size.Width == 0 || size.Height == 0;
    }

    /// <summary>
    /// Check if rectangle encloses nothing.
    /// </summary>
    /// <param name="rect">Rectangle to test.</param>
    /// <returns>Whether rectangle is empty.</returns>
    public static bool IsEmptyArea(Rectangle rect)
    {
      return rect.Width == 0 || rect.Height == 0;
    }

    /// <summary>
    /// Returns absolute maximum from two components of the size.
    /// </summary>
    /// <param name="size">Size to get maximum.</param>
    /// <returns>Maximum value in size.</returns>
    public static int AbsMaximum(Size size)
    {
      // Example: (-5, 3) gives 5. Math.Abs throws OverflowException for int.MinValue.
      return System.Math.Max(System.Math.Abs(size.Width), System.Math.Abs(size.Height));
    }

    /// <summary>
    /// Gets center of rectangle. The coordinates are rounded down to int.
    /// </summary>
    /// <param name="rect">Rectangle to get center of.</param>
    /// <returns>Center point of rect.</returns>
    public static Point GetCenter(Rectangle rect)
    {
      // Integer division truncates toward zero: a sum of 5 gives 2, a sum of -5 gives -2.
      return new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
    }

    /// <summary>
    /// Unites rects horisontally (ignoring vertical positions and dimensions of second rect).
    /// </summary>
    /// <param name="source">First rect.</param>
    /// <param name="other">Second rect.</param>
    /// <returns>United rects.</returns>
    public static Rectangle UniteHorizontally(Rectangle source, Rectangle other)
    {
      // Top and bottom come from source only; other contributes just its horizontal extent.
      if (!IsNormalized(source))
        throw new System.ArgumentException("The rectangles must be normalized.", "source");
      if (!IsNormalized(other))
        throw new System.ArgumentException("The rectangles must be normalized.", "other");

      return Rectangle.FromLTRB(
        System.Math.Min(source.Left, other.Left),
        source.Top,
        System.Math.Max(source.Right, other.Right),
        source.Bottom);
    }

    /// <summary>
    /// Clips source rectangle to bounds. Result may be degenerate empty-area.
    /// </summary>
    /// <param name="source">Rectangle to clip.</param>
    /// <param name="bounds">Clipping bounds.</param>
    /// <returns>Clipped rectangle.</returns>
    /// <remarks>
    /// This clips given rectangle smartly; if rectangle is completely out of some boundary,
    /// it is degenerated into line or point located on the border.
    /// </remarks>
    public static Rectangle ClipSmart(Rectangle source, Rectangle bounds)
    {
      // Both rectangles are normalized first so each left edge is at most its right edge before
      // clamping.
      source = Normalize(source);
      bounds = Normalize(bounds);

      int x_a = source.Left;
      int x_c = source.Right;

      int m1 = bounds.Left;
      int m2 = bounds.Right;

      // Each edge is clamped into [m1, m2]. A source lying wholly left of bounds becomes a
      // zero-width line on bounds.Left: x 0..5 clipped to 10..20 gives 10..10.
      int left   = (m1 < x_a) ? ((x_a < m2) ? x_a : m2) : m1;
      int right  = (m1 < x_c) ? ((x_c < m2) ? x_c : m2) : m1;

      int y_a = source.Top;
      int y_b = source.Bottom;

      int m5 = bounds.Top;
      int m6 = bounds.Bottom;

      int top    = (m5 < y_a) ? ((y_a < m6) ? y_a : m6) : m5;
      int bottom = (m5 < y_b) ? ((y_b < m6) ? y_b : m6) : m5;

      return Rectangle.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// Au contraire of Rectangle.Normalize.
    /// </summary>
    /// <param name="rect">Rectangle to normalize</param>
    /// <returns>Normalized rect.</returns>
    public static Rectangle Normalize(Rectangle rect)
    {
      if (rect.Width < 0)
      {
        // The origin moves to the opposite corner so the covered area stays the same: X 10, width
        // -4 becomes X 6, width 4.
        rect.X += rect.Width;
        rect.Width = -rect.Width;
      }
      if (rect.Height < 0)
      {
        rect.Y += rect.Height;
        rect.Height = -rect.Height;
      }
      return rect;
    }

    /// <summary>
    /// Finds point near rectangle edges.
    /// </summary>
    /// <param name="rectangle">Rectangle to find near point.</param>
    /// <param name="how">Where to anchor.</param>
    /// <returns>Anchoring point.</returns>
    public static Point Collapse(Rectangle rectangle, Anchoring2D how)
    {
      rectangle = Normalize(rectangle);
      // Right - 1 and Bottom - 1 are the last pixels inside, so AfterSecond lands on Right.
      // Example: x 0..10 gives BeforeFirst -1, Center 4, Second 9 and AfterSecond 10.
      return new Point(Collapse_Linear(rectangle.Left, rectangle.Right - 1, how.Horizontal),
        Collapse_Linear(rectangle.Top, rectangle.Bottom - 1, how.Vertical));
    }

    private static int Collapse_Linear(int first, int second, Anchoring how)
    {
      switch (how)
      {
        case Anchoring.BeforeFirst:
          return first - 1;
        case Anchoring.First:
          return first;
        case Anchoring.Center:
          return (first + second) / 2;
        case Anchoring.Second:
          return second;
        case Anchoring.AfterSecond:
          return second + 1;
        default:
          throw new System.ArgumentOutOfRangeException("how", how, "Unexpected anchoring value.");
      }
    }
  }
}
