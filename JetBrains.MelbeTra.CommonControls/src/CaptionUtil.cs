using System.Drawing;
namespace JetBrains.MelbeTra.CommonControls
{
  public static class CaptionUtil
  {
    private static int Ceiling(double d)
    {
      return (int)System.Math.Ceiling(d);
    }
    // Finds out how much space will be taken up by string s given font and graphics.
    public static Size GetStringRect(string s, Graphics g, Font f)
    {
      SizeF size = g.MeasureString(s, f);
      return new Size(Ceiling(size.Width),
                      Ceiling(size.Height));
    }

    // Ellipsizes string s if it is too long given graphics, font and width and returns shortened string.
    public static string CalculateString(string s, Graphics g, Font f, int maxWidth)
    {
      Size containingRectangle = GetStringRect(s, g, f);
      float actualWidth = containingRectangle.Width;

      if (actualWidth > maxWidth)
      {
        // len indexes the last character of the original text, so characters are removed from just
        // before the appended "...".
        int len = s.Length - 1;
        s += "...";
        // For example "Hello" becomes "Hello...", then "Hell...", "Hel..." until it fits; once len
        // reaches 0 the dots themselves are removed.
        while (s != "" && actualWidth > maxWidth)
        {
          s = s.Remove(len, 1); // remove one more character each time round
          actualWidth = GetStringRect(s, g, f).Width;
          len = System.Math.Max(len - 1, 0); // Watch out for max weirdness.
        }
      }
      return s;
    }

    /// <summary>
    /// Returns the shortest run of underscores wider than width: first doubling to find a too-wide
    /// length, then bisecting.
    /// </summary>
    public static string CalculateSpaces(int width, Graphics g, Font f)
    {
      int lowerBound = 1;
      int upperBound = 1;
      string s;
      while (true)
      {
        s = new string('_', upperBound);
        Size actualStringRect = GetStringRect(s, g, f);
        if (actualStringRect.Width > width)
        {
          break;// we at an upper bound
        }
        // Doubling gives, for example, 1, 2, 4, 8; if 8 is the first too wide, the answer lies
        // between 5 and 8.
        upperBound *= 2; // try more
      }

      lowerBound = upperBound / 2;
      // Invariant: lowerBound fits within width (or is the start), upperBound is too wide.
      while (upperBound - lowerBound > 1)
      {
        int middle = lowerBound + (upperBound - lowerBound) / 2;
        s = new string('_', middle);
        Size actualStringRect = GetStringRect(s, g, f);
        if (actualStringRect.Width > width)
        {
          upperBound = middle;
        }
        else
        {
          lowerBound = middle;
        }
      }
      return new string('_', upperBound);
    }
  }
}
