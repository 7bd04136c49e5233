using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Very simple comparer which returns result of IList.IndexOf-functions for objects it was constructed by
  /// </summary>
  public class IndexComparer : IComparer
  {
    private IList myList;

    /// <summary> Returns Comparer for a given IList</summary>
    public IndexComparer ( IList arrayList )
    {
      myList = arrayList;
    }

    /// <summary>
    /// Orders by position in the list. Items not in the list get -1 and sort first.
    /// </summary>
    public int Compare ( object x, object y )
    {
      return myList.IndexOf(x) - myList.IndexOf(y);
    }
  }
}
