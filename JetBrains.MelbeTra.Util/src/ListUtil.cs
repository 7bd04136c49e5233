using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public static class ListUtil
  {
    /// <summary>
    /// The locator returns negative when the element is before the target, positive when after, and
    /// zero on a match; the list must be sorted consistently with it.
    /// </summary>
    public static int BinarySearch<T>(IList<T> list, Locator<T> locator)
    {
      return BinarySearch(list, 0, list.Count, locator);
    }

    /// <summary>Searches range of elements in the list for the specified object using the specified <paramref name="locator"/> and returns the zero-based index of the element.</summary>
    /// <returns>The zero-based index of <paramref name="item"/> in the sorted <see cref="IList{T}"></see>, if <paramref name="item"/> is found; otherwise, a negative number that is the bitwise complement of the index of the next element that is larger than <paramref name="item"/> or, if there is no larger element, the bitwise complement of <see cref="IList{T}.Count"></see>.</returns>
    public static int BinarySearch<T>(IList<T> list, int index, int length, Locator<T> locator)
    {
      int lo = index;
      int hi = index + length - 1;
      while (lo <= hi)
      {
        // lo + hi could overflow only for ranges near int.MaxValue, which IList counts do not
        // reach in practice.
        int i = (lo + hi)/2;
        int order = locator(list[i]);
        if (order == 0)
          return i;
        if (order < 0)
          lo = i + 1;
        else
          hi = i - 1;
      }
      // Not found: ~lo gives the insertion point, e.g. searching 5 in [1,3,7] returns ~2 = -3.
      return ~lo;
    }
  }
}
