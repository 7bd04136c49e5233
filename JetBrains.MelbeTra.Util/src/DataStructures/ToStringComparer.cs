/*
 * Orders values by their ToString text with nulls first, through one shared instance.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public sealed class ToStringComparer<T> : IComparer<T>
  {
    public static readonly ToStringComparer<T> INSTANCE =  new ToStringComparer<T>();

    private ToStringComparer() { }

    public int Compare(T x, T y)
    {
      if (Equals(x, null)) {
        if (!Equals(y, null)) { return -1; }
        return 0;
      }
      if (Equals(y, null)) { return 1; }

      // string.CompareTo compares culture-sensitively.
      return x.ToString().CompareTo(y.ToString());
    }
  }
}
