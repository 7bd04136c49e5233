/*
 * Draws a marker as a rectangle outline in the foreground color given to Paint. The pen is cached
 * and recreated only when that color changes, and Dispose releases the last pen.
 */
using System;
using System.Drawing;
namespace JetBrains.MelbeTra.CodeInsight.VS
{
  internal class RectangleCustomPainter : ICustomMarkerPainter, IDisposable
  {
    Color myForegroundColor;
    Pen myPen;

    public void Paint(Graphics g, Rectangle rect, Color foregroundColor, Color backgroundColor)
    {
      if (myPen == null || !myForegroundColor.Equals(foregroundColor))
      {
        myForegroundColor = foregroundColor;
        if (myPen != null)
          myPen.Dispose();
        myPen = new Pen(myForegroundColor);
      }
 
      g.DrawRectangle(myPen, rect);
    }

    public void Dispose()
    {
      if (myPen != null)
        myPen.Dispose();
    }
  }
}
