/*
 * Wraps each line of rich text to a pixel width, measured with a Graphics made from the given
 * device context, and adds the pieces as lines of a new block. Both Format overloads create and
 * dispose that Graphics and share Wrap.
 */
using System;
using System.Drawing;

namespace JetBrains.UI.RichText
{
  /// <summary>
  /// Wraps rich text into lines no wider than a given width, breaking after spaces where it can.
  /// </summary>
  public sealed class RichTextBlockFormatter
  {
    private RichTextBlockFormatter()
    {
    }

    public static RichTextBlock Format(RichTextBlock block, int width, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        RichTextBlock result = new RichTextBlock(block.Parameters);
        foreach (RichText line in block.Lines)
          Wrap(result, line, width, g);
        return result;
      }
    }

    public static RichTextBlock Format(RichText text, int width, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        RichTextBlock result = new RichTextBlock(new RichTextBlockParameters(1));
        Wrap(result, text, width, g);
        return result;
      }
    }

    private static void Wrap(RichTextBlock result, RichText line, int width, Graphics g)
    {
      string text = line.Text;
      int start = 0;
      // Example: for 'ab cde' where four characters fit, the scan grows to 'ab c' and remembers
      // the break after the space. Since 'd' comes next, the line is cut back to 'ab '. Then 'cde'
      // fits and becomes the last line.
      while (text.Length - start > 0 && line.Substring(start, text.Length - start).GetSize(g).Width > width)
      {
        int lastBreak = -1;
        int end = start + 1;
        // The longest piece that fits; at least one character goes on each line.
        while (end < text.Length && line.Substring(start, end + 1 - start).GetSize(g).Width <= width)
        {
          if (text[end] == ' ')
            lastBreak = end + 1;
          end++;
        }
        if (lastBreak > start && end < text.Length && text[end] != ' ')
          end = lastBreak;
        result.AddLine(line.Substring(start, end - start));
        start = end;
        // Spaces at the break are dropped so the next line does not start with them.
        while (start < text.Length && text[start] == ' ')
          start++;
      }
      result.AddLine(line.Substring(start, text.Length - start));
    }
  }
}
