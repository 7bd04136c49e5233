using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl.Data;

namespace JetBrains.MelbeTra.TextControl.Graphics
{
  /// <summary>
  /// A horizontal position on a text control's canvas, in pixels from the left of its text.
  /// </summary>
  public struct X
  {
    public readonly float Value;

    public X(float value)
    {
      Value = value;
    }
  }

  /// <summary>
  /// A vertical position (or extent) on a text control's canvas, in pixels from the top of its
  /// first line.
  /// </summary>
  public struct Y
  {
    public readonly float Value;

    public Y(float value)
    {
      Value = value;
    }
  }

  /// <summary>
  /// A point of the canvas: the whole text laid out, whatever part of it is scrolled into view.
  /// </summary>
  public struct Point
  {
    private readonly X myX;
    private readonly Y myY;

    public Point(X x, Y y)
    {
      myX = x;
      myY = y;
    }

    public X X
    {
      get { return myX; }
    }

    public Y Y
    {
      get { return myY; }
    }
  }

  public struct Rect
  {
    private readonly X myLeft;
    private readonly Y myTop;
    private readonly float myWidth;
    private readonly float myHeight;

    public Rect(X left, Y top, float width, float height)
    {
      myLeft = left;
      myTop = top;
      myWidth = width;
      myHeight = height;
    }

    public X Left
    {
      get { return myLeft; }
    }

    public Y Top
    {
      get { return myTop; }
    }

    public Y Bottom
    {
      get { return new Y(myTop.Value + myHeight); }
    }

    public Y Height
    {
      get { return new Y(myHeight); }
    }
  }

  /// <summary>
  /// The canvas geometry of every text control, from its line height and the screen positions of
  /// its visual positions: visual line n lies from n line heights down; a column lies as far right
  /// of its line's column 0 as the control draws it.
  /// </summary>
  public static class TextControlCanvas
  {
    private static float ColumnWidth(IEditor control)
    {
      int zero = control.GetScreenPositionFromVisualPosition(new VisualPosition(0, 0)).X;
      return (control.GetScreenPositionFromVisualPosition(new VisualPosition(0, 100)).X - zero)/100f;
    }

    public static Rect VisualToCanvasRect(this ITextControl control, VisualPosition position)
    {
      Point point = VisualToCanvas(control, position);
      return new Rect(point.X, point.Y, ColumnWidth(control), control.GetLineHeight());
    }

    public static Point VisualToCanvas(this ITextControl control, VisualPosition position)
    {
      return new Point(new X(position.VisualColumn*ColumnWidth(control)), new Y(position.VisualLine*control.GetLineHeight()));
    }

    public static VisualPosition CanvasToNearestVisual(this ITextControl control, Point point)
    {
      return new VisualPosition((int) (point.Y.Value/control.GetLineHeight()), (int) System.Math.Round(point.X.Value/ColumnWidth(control)));
    }

    public static LogicalPosition OffsetToLogical(this ITextControl control, int offset)
    {
      return new LogicalPosition(offset);
    }

    public static VisualPosition LogicalToVisual(this ITextControl control, LogicalPosition position)
    {
      return control.GetVisualPosition(position.Offset);
    }

    public static LogicalPosition VisualToLogical(this ITextControl control, VisualPosition position)
    {
      return new LogicalPosition(control.GetOffsetFromVisualPosition(position));
    }

    /// <summary>
    /// The part of the canvas in view. A scrolling model of the core is its editor's own.
    /// </summary>
    public static Rect GetVisibleArea(this IScrollingModel scrollingModel)
    {
      ITextControl control = (ITextControl) scrollingModel;
      VisibleArea area = scrollingModel.VisibleArea;
      Point topLeft = VisualToCanvas(control, area.TopLeftCorner);
      Point bottomRight = VisualToCanvas(control, new VisualPosition(area.BottomRightCorner.VisualLine + 1, area.BottomRightCorner.VisualColumn + 1));
      return new Rect(topLeft.X, topLeft.Y, bottomRight.X.Value - topLeft.X.Value, bottomRight.Y.Value - topLeft.Y.Value);
    }

    /// <summary>
    /// Scrolls the point to the top left of the view, to the line and column it lies in.
    /// </summary>
    public static void ScrollTo(this IScrollingModel scrollingModel, Point topLeft)
    {
      ITextControl control = (ITextControl) scrollingModel;
      VisualPosition position = CanvasToNearestVisual(control, topLeft);
      scrollingModel.SetVerticalScrollPosition((int) (topLeft.Y.Value/control.GetLineHeight()));
      scrollingModel.SetHorizontalScrollPosition(position.VisualColumn);
    }
  }
}

namespace JetBrains.MelbeTra.TextControl.Data
{
  /// <summary>
  /// A position in the document's text, as opposed to the visual position it is shown at.
  /// </summary>
  public struct LogicalPosition
  {
    public readonly int Offset;

    public LogicalPosition(int offset)
    {
      Offset = offset;
    }
  }
}
