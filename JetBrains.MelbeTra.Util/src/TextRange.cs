using System;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// An immutable range of offsets in a text, from StartOffset up to EndOffset (not included).
  /// InvalidRange, (-1,-1), stands for "no range".
  /// </summary>
  [Serializable]
  public struct TextRange
  {
    public static readonly TextRange InvalidRange = new TextRange(-1, -1);

    private readonly int myStartOffset;
    private readonly int myEndOffset;

    public TextRange(int startOffset, int endOffset)
    {
      myStartOffset = startOffset;
      myEndOffset = endOffset;
    }

    /// <summary>
    /// An empty range at the offset.
    /// </summary>
    public TextRange(int offset) : this(offset, offset)
    {
    }

    public int StartOffset
    {
      get { return myStartOffset; }
    }

    public int EndOffset
    {
      get { return myEndOffset; }
    }

    public int Length
    {
      get { return myEndOffset - myStartOffset; }
    }

    public bool IsEmpty
    {
      get { return myStartOffset == myEndOffset; }
    }

    public bool IsValid
    {
      get { return myStartOffset >= 0 && myStartOffset <= myEndOffset; }
    }

    /// <summary>
    /// A caret offset counts as inside at both ends.
    /// </summary>
    public bool Contains(int offset)
    {
      return myStartOffset <= offset && offset <= myEndOffset;
    }

    /// <summary>
    /// The character at the index lies inside: the end is not included.
    /// </summary>
    public bool ContainsChar(int index)
    {
      return myStartOffset <= index && index < myEndOffset;
    }

    public bool Contains(TextRange range)
    {
      return myStartOffset <= range.myStartOffset && range.myEndOffset <= myEndOffset;
    }

    public bool ContainedIn(TextRange range)
    {
      return range.Contains(this);
    }

    public bool ContainedIn(int offset, int length)
    {
      return ContainedIn(new TextRange(offset, offset + length));
    }

    /// <summary>
    /// Contained in the range and not equal to it.
    /// </summary>
    public bool StrictContainedIn(TextRange range)
    {
      return ContainedIn(range) && this != range;
    }

    /// <summary>
    /// Ranges that only touch at an end intersect too, so an empty range at a boundary meets both
    /// neighbours.
    /// </summary>
    public bool Intersects(TextRange range)
    {
      return myStartOffset <= range.myEndOffset && range.myStartOffset <= myEndOffset;
    }

    public TextRange Intersect(TextRange range)
    {
      return new TextRange(Math.Max(myStartOffset, range.myStartOffset), Math.Min(myEndOffset, range.myEndOffset));
    }

    /// <summary>
    /// The smallest range covering both.
    /// </summary>
    public TextRange Join(TextRange range)
    {
      return new TextRange(Math.Min(myStartOffset, range.myStartOffset), Math.Max(myEndOffset, range.myEndOffset));
    }

    /// <summary>
    /// The same length, moved by delta.
    /// </summary>
    public TextRange Shift(int delta)
    {
      return new TextRange(myStartOffset + delta, myEndOffset + delta);
    }

    /// <summary>
    /// The whole range ends at or before the offset.
    /// </summary>
    public bool IsLeftTo(int offset)
    {
      return myEndOffset <= offset;
    }

    /// <summary>
    /// Cuts the start up to the offset; a range already starting later stays as it is.
    /// </summary>
    public TextRange TrimLeft(int offset)
    {
      return new TextRange(Math.Max(myStartOffset, offset), myEndOffset);
    }

    /// <summary>
    /// 0 for an offset inside the range (ends included), else how far it lies outside.
    /// </summary>
    public int Distance(int offset)
    {
      if (offset < myStartOffset)
        return myStartOffset - offset;
      if (offset > myEndOffset)
        return offset - myEndOffset;
      return 0;
    }

    public TextRange Move(int delta)
    {
      return new TextRange(myStartOffset + delta, myEndOffset + delta);
    }

    /// <summary>
    /// Reads what ToString writes, "(start,end)"; the parentheses and spaces around the numbers may
    /// be left out.
    /// </summary>
    public static TextRange Parse(string text)
    {
      string s = text.Trim();
      if (s.StartsWith("(") && s.EndsWith(")"))
        s = s.Substring(1, s.Length - 2);
      string[] parts = s.Split(',');
      if (parts.Length != 2)
        throw new FormatException("Not a text range: " + text);
      return new TextRange(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()));
    }

    public override string ToString()
    {
      return "(" + myStartOffset + "," + myEndOffset + ")";
    }

    public override bool Equals(object obj)
    {
      if (!(obj is TextRange))
        return false;
      TextRange range = (TextRange) obj;
      return myStartOffset == range.myStartOffset && myEndOffset == range.myEndOffset;
    }

    public override int GetHashCode()
    {
      return myStartOffset * 31 + myEndOffset;
    }

    public static bool operator ==(TextRange x, TextRange y)
    {
      return x.Equals(y);
    }

    public static bool operator !=(TextRange x, TextRange y)
    {
      return !x.Equals(y);
    }
  }
}
