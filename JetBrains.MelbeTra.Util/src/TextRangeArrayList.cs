using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// A growable list of text ranges, with only the operations its callers use.
  /// </summary>
  public class TextRangeArrayList
  {
    private readonly List<TextRange> myList = new List<TextRange>();

    public int Count
    {
      get { return myList.Count; }
    }

    public TextRange this[int index]
    {
      get { return myList[index]; }
      set { myList[index] = value; }
    }

    public void Insert(int index, TextRange range)
    {
      myList.Insert(index, range);
    }

    public void RemoveRange(int index, int count)
    {
      myList.RemoveRange(index, count);
    }
  }
}
