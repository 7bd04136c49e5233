using System;
using System.Collections;
using System.Drawing;

namespace JetBrains.UI.RichText
{
  /// <summary>
  /// Lines of rich text drawn one below the other, <see cref="RichTextBlockParameters.LineSpacing"/> pixels apart.
  /// </summary>
  public class RichTextBlock
  {
    private readonly RichTextBlockParameters myParameters;
    private readonly ArrayList myLines = new ArrayList();

    public RichTextBlock(RichTextBlockParameters parameters)
    {
      myParameters = parameters;
    }

    public RichTextBlockParameters Parameters
    {
      get { return myParameters; }
    }

    public RichText[] Lines
    {
      get { return (RichText[]) myLines.ToArray(typeof (RichText)); }
    }

    public void AddLine(RichText line)
    {
      myLines.Add(line);
    }

    public void AddLines(RichTextBlock block)
    {
      myLines.AddRange(block.myLines);
    }

    public SizeF GetSize(Graphics g)
    {
      float width = 0;
      float height = 0;
      for (int i = 0; i < myLines.Count; i++)
      {
        SizeF size = ((RichText) myLines[i]).GetSize(g);
        width = Math.Max(width, size.Width);
        height += size.Height;
        if (i > 0)
          height += myParameters.LineSpacing;
      }
      return new SizeF(width, height);
    }

    public SizeF GetSize(IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        return GetSize(g);
    }

    public void Draw(Graphics g, Rectangle rect)
    {
      float y = rect.Y;
      foreach (RichText line in myLines)
      {
        SizeF size = line.GetSize(g);
        line.Draw(g, new Rectangle(rect.X, (int) y, rect.Width, (int) Math.Ceiling(size.Height)));
        y += size.Height + myParameters.LineSpacing;
      }
    }

    /// <summary>
    /// Index of the line under the Y of point, counted from the top of the block; -1 above the
    /// block, below it or in the spacing between lines.
    /// </summary>
    public int GetLine(Point point, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        return GetLine(point.Y, g);
    }

    private int GetLine(int y, Graphics g)
    {
      float top = 0;
      for (int i = 0; i < myLines.Count; i++)
      {
        float height = ((RichText) myLines[i]).GetSize(g).Height;
        if (y >= top && y < top + height)
          return i;
        top += height + myParameters.LineSpacing;
      }
      return -1;
    }

    /// <summary>
    /// Index, within its line, of the character under point; -1 where there is none.
    /// </summary>
    public int GetOffset(Point point, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        int line = GetLine(point.Y, g);
        if (line < 0)
          return -1;
        return ((RichText) myLines[line]).GetCharByOffset(point.X, g);
      }
    }

    public void Draw(IntPtr hdc, Rectangle rect)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        Draw(g, rect);
    }
  }
}
