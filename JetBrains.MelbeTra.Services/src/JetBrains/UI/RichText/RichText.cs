using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace JetBrains.UI.RichText
{
  /// <summary>
  /// One line of text made of runs, each with its own <see cref="TextStyle"/>, all in one font.
  /// </summary>
  public class RichText : ICloneable
  {
    /// <summary>
    /// A run of text in one style.
    /// </summary>
    private class Run
    {
      public string Text;
      public TextStyle Style;

      public Run(string text, TextStyle style)
      {
        Text = text;
        Style = style;
      }
    }

    /// <summary>
    /// An object attached to the characters [Start, End).
    /// </summary>
    private class UserData
    {
      public int Start;
      public int End;
      public object Data;

      public UserData(int start, int end, object data)
      {
        Start = start;
        End = end;
        Data = data;
      }
    }

    private readonly RichTextParameters myParameters;
    private ArrayList myRuns = new ArrayList();
    private ArrayList myUserData = new ArrayList();

    public RichText(string text, RichTextParameters parameters)
    {
      myParameters = parameters;
      Append(text, parameters.Style);
    }

    public RichTextParameters Parameters
    {
      get { return myParameters; }
    }

    public Font Font
    {
      get { return myParameters.Font; }
    }

    public string Text
    {
      get
      {
        StringBuilder builder = new StringBuilder();
        foreach (Run run in myRuns)
          builder.Append(run.Text);
        return builder.ToString();
      }
    }

    public int Length
    {
      get
      {
        int length = 0;
        foreach (Run run in myRuns)
          length += run.Text.Length;
        return length;
      }
    }

    public void Append(string text)
    {
      Append(text, myParameters.Style);
    }

    public void Append(string text, TextStyle style)
    {
      if (text == null || text.Length == 0)
        return;
      myRuns.Add(new Run(text, style));
    }

    public void Append(RichText richText)
    {
      int shift = Length;
      foreach (Run run in richText.myRuns)
        myRuns.Add(new Run(run.Text, run.Style));
      foreach (UserData data in richText.myUserData)
        myUserData.Add(new UserData(data.Start + shift, data.End + shift, data.Data));
    }

    public bool IsEmpty()
    {
      return Length == 0;
    }

    /// <summary>
    /// Attaches data to the characters from start up to end; parts cut from this text keep it.
    /// </summary>
    public void PutUserData(int start, int end, object data)
    {
      myUserData.Add(new UserData(start, end, data));
    }

    /// <summary>
    /// The data attached to any character of [start, end); with start equal to end, the data of
    /// the character at start.
    /// </summary>
    public object[] GetUserData(int start, int end)
    {
      ArrayList result = new ArrayList();
      foreach (UserData data in myUserData)
      {
        bool hit = start == end
          ? data.Start <= start && start < data.End
          : data.Start < end && start < data.End;
        if (hit)
          result.Add(data.Data);
      }
      return result.ToArray();
    }

    /// <summary>
    /// Sets the whole style of the characters from start on, length of them.
    /// </summary>
    public void SetStyle(TextStyle style, int start, int length)
    {
      foreach (Run run in GetRuns(start, length))
        run.Style = style;
    }

    /// <summary>
    /// Sets the font style of the characters from start on, length of them; their colours stay.
    /// </summary>
    public void SetStyle(FontStyle fontStyle, int start, int length)
    {
      foreach (Run run in GetRuns(start, length))
        run.Style = new TextStyle(fontStyle, run.Style.ForegroundColor, run.Style.BackgroundColor);
    }

    /// <summary>
    /// Draws the effect, in the given colour, along the characters from start on, length of them.
    /// </summary>
    public void SetStyle(TextStyle.EffectStyle effect, Color effectColor, int start, int length)
    {
      foreach (Run run in GetRuns(start, length))
        run.Style = new TextStyle(run.Style.FontStyle, run.Style.ForegroundColor, run.Style.BackgroundColor, effect, effectColor);
    }

    public void SetColors(Color foreground, Color background)
    {
      SetColors(foreground, background, 0, Length);
    }

    public void SetColors(Color foreground, Color background, int start, int length)
    {
      foreach (Run run in GetRuns(start, length))
        run.Style = new TextStyle(run.Style.FontStyle, foreground, background);
    }

    public void SetForeColor(Color foreground)
    {
      foreach (Run run in myRuns)
        run.Style = new TextStyle(run.Style.FontStyle, foreground, run.Style.BackgroundColor, run.Style.Effect, run.Style.EffectColor);
    }

    public void SetBackgroundColor(Color background)
    {
      foreach (Run run in myRuns)
        run.Style = new TextStyle(run.Style.FontStyle, run.Style.ForegroundColor, background, run.Style.Effect, run.Style.EffectColor);
    }

    /// <summary>
    /// The runs that cover [start, start + length), splitting the runs at both ends.
    /// </summary>
    private ArrayList GetRuns(int start, int length)
    {
      int end = start + length;
      SplitAt(start);
      SplitAt(end);
      ArrayList result = new ArrayList();
      int offset = 0;
      foreach (Run run in myRuns)
      {
        if (offset >= start && offset + run.Text.Length <= end)
          result.Add(run);
        offset += run.Text.Length;
      }
      return result;
    }

    private void SplitAt(int position)
    {
      int offset = 0;
      for (int i = 0; i < myRuns.Count; i++)
      {
        Run run = (Run) myRuns[i];
        if (position > offset && position < offset + run.Text.Length)
        {
          int cut = position - offset;
          myRuns[i] = new Run(run.Text.Substring(0, cut), run.Style);
          myRuns.Insert(i + 1, new Run(run.Text.Substring(cut), run.Style));
          return;
        }
        offset += run.Text.Length;
      }
    }

    /// <summary>
    /// The part of this text from start on, length characters, with its styles.
    /// </summary>
    public RichText Substring(int start, int length)
    {
      RichText result = new RichText(null, myParameters);
      int end = start + length;
      int offset = 0;
      foreach (Run run in myRuns)
      {
        int from = Math.Max(start, offset);
        int to = Math.Min(end, offset + run.Text.Length);
        if (from < to)
          result.Append(run.Text.Substring(from - offset, to - from), run.Style);
        offset += run.Text.Length;
      }
      foreach (UserData data in myUserData)
      {
        int from = Math.Max(start, data.Start);
        int to = Math.Min(end, data.End);
        if (from < to)
          result.myUserData.Add(new UserData(from - start, to - start, data.Data));
      }
      return result;
    }

    /// <summary>
    /// The text before offset and the text from offset on.
    /// </summary>
    public RichText[] Split(int offset)
    {
      return new RichText[] { Substring(0, offset), Substring(offset, Length - offset) };
    }

    /// <summary>
    /// The copy has its own parameters, so setting them (DrawEllipsis) leaves this text as it is.
    /// </summary>
    public RichText Clone()
    {
      RichText result = new RichText(null, new RichTextParameters(myParameters.Font, myParameters.Style, myParameters.DrawEllipsis));
      result.Append(this);
      return result;
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    public override string ToString()
    {
      return Text;
    }

    private static readonly StringFormat ourFormat = CreateFormat();

    private static StringFormat CreateFormat()
    {
      StringFormat format = (StringFormat) StringFormat.GenericTypographic.Clone();
      format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
      return format;
    }

    private Font GetFont(TextStyle style)
    {
      Font font = Font;
      if (font.Style == style.FontStyle)
        return font;
      return new Font(font, style.FontStyle);
    }

    /// <summary>
    /// Width of the text and the height of its font.
    /// </summary>
    public SizeF GetSize(Graphics g)
    {
      float width = 0;
      foreach (Run run in myRuns)
        width += g.MeasureString(run.Text, GetFont(run.Style), PointF.Empty, ourFormat).Width;
      return new SizeF(width, Font.GetHeight(g));
    }

    /// <summary>
    /// The size on the screen.
    /// </summary>
    public Size GetSize()
    {
      using (Bitmap bitmap = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bitmap))
        return Size.Ceiling(GetSize(g));
    }

    public SizeF GetSize(IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        return GetSize(g);
    }

    /// <summary>
    /// Draws the runs one after another from the top-left corner of rect, clipped to it.
    /// </summary>
    public void Draw(Graphics g, Rectangle rect)
    {
      if (myParameters.DrawEllipsis && Length > 0 && GetSize(g).Width > rect.Width)
      {
        DrawWithEllipsis(g, rect);
        return;
      }
      float x = rect.X;
      float height = Font.GetHeight(g);
      Region clip = g.Clip;
      g.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);
      try
      {
        foreach (Run run in myRuns)
        {
          Font font = GetFont(run.Style);
          float width = g.MeasureString(run.Text, font, PointF.Empty, ourFormat).Width;
          Color back = run.Style.BackgroundColor;
          if (!back.IsEmpty && back.A != 0)
          {
            using (Brush brush = new SolidBrush(back))
              g.FillRectangle(brush, x, rect.Y, width, height);
          }
          Color fore = run.Style.ForegroundColor.IsEmpty ? SystemColors.WindowText : run.Style.ForegroundColor;
          using (Brush brush = new SolidBrush(fore))
            g.DrawString(run.Text, font, brush, x, rect.Y, ourFormat);
          if (run.Style.Effect == TextStyle.EffectStyle.Underline)
          {
            using (Pen pen = new Pen(run.Style.EffectColor.IsEmpty ? fore : run.Style.EffectColor))
              g.DrawLine(pen, x, rect.Y + height - 1, x + width, rect.Y + height - 1);
          }
          x += width;
        }
      }
      finally
      {
        g.Clip = clip;
      }
    }

    /// <summary>
    /// The longest beginning of the text that fits in front of "...", then "...".
    /// </summary>
    private void DrawWithEllipsis(Graphics g, Rectangle rect)
    {
      RichText ellipsis = new RichText("...", new RichTextParameters(Font, ((Run) myRuns[myRuns.Count - 1]).Style));
      int ellipsisWidth = (int) Math.Ceiling(ellipsis.GetSize(g).Width);
      int length = Length;
      RichText head = Substring(0, length);
      while (length > 0 && head.GetSize(g).Width + ellipsisWidth > rect.Width)
        head = Substring(0, --length);
      int headWidth = (int) Math.Ceiling(head.GetSize(g).Width);
      head.Draw(g, new Rectangle(rect.X, rect.Y, headWidth, rect.Height));
      ellipsis.Draw(g, new Rectangle(rect.X + headWidth, rect.Y, rect.Width - headWidth, rect.Height));
    }

    public void Draw(IntPtr hdc, Rectangle rect)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        Draw(g, rect);
    }

    /// <summary>
    /// Draws the text cut off at the edges of rect.
    /// </summary>
    public void DrawClipped(Graphics g, Rectangle rect)
    {
      Draw(g, rect);
    }

    /// <summary>
    /// Index of the character under the X of point, counted from the left edge of the text; -1
    /// left of the text or right of its end.
    /// </summary>
    public int GetCharByOffset(Point point, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
        return GetCharByOffset(point.X, g);
    }

    internal int GetCharByOffset(int x, Graphics g)
    {
      if (x < 0)
        return -1;
      for (int i = 1; i <= Length; i++)
      {
        if (x < Substring(0, i).GetSize(g).Width)
          return i - 1;
      }
      return -1;
    }
  }
}
