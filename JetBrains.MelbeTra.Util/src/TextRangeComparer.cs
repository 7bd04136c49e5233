using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Orders ranges by start offset, then by end offset. Invalid ranges sort after all valid ones
  /// and compare equal to each other.
  /// </summary>
  public class TextRangeComparer : IComparer<TextRange>
  {
    public int Compare(TextRange x, TextRange y)
    {
      if (!x.IsValid && !y.IsValid)
        return 0;
      if (!x.IsValid)
        return 1;
      if (!y.IsValid)
        return -1;

      if (x.StartOffset < y.StartOffset)
        return -1;
      if (x.StartOffset > y.StartOffset)
        return 1;

      if (x.EndOffset < y.EndOffset)
        return -1;
      if (x.EndOffset > y.EndOffset)
        return 1;

      return 0;
    }

    /// <summary>
    /// The comparer holds no state, so one shared instance serves all callers.
    /// </summary>
    private static readonly TextRangeComparer ourDefault = new TextRangeComparer();
    public static TextRangeComparer Default
    {
      get { return ourDefault; }
    }
  }
}
