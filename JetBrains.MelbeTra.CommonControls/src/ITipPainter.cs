/*
 * Draws a tip into a rectangle, reports its size, can be constrained to a width, and raises resize
 * and invalidation events.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface ITipPainter
  {
    int MaxWidth { get; }
    void DrawTip(Graphics g, Rectangle rect);
    Size GetSize(Graphics g);
    void ConstrainToWidth(int width);

    event EventHandler SizeChanged;
    event EventHandler Invalidated;
  }
}
