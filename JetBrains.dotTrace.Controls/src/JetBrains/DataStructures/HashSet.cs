using System.Collections;

namespace JetBrains.DataStructures
{
  /// <summary>
  /// The Util HashSet under the name the profiler views use, whose foreach gives an Entry for each element (its Key).
  /// As an ICollection it gives the elements themselves.
  /// </summary>
  public class HashSet : JetBrains.MelbeTra.Util.HashSet
  {
    public struct Entry
    {
      public readonly object Key;

      public Entry(object key)
      {
        Key = key;
      }
    }

    public HashSet()
    {
    }

    public HashSet(ICollection other) : base(other)
    {
    }

    public new IEnumerator GetEnumerator()
    {
      ArrayList entries = new ArrayList(Count);
      foreach (object key in (ICollection) this)
        entries.Add(new Entry(key));
      return entries.GetEnumerator();
    }
  }
}
