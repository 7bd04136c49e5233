/*
 * Orders items by their position in a given list; an item not in the list has index -1 and sorts
 * before all listed items.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public class IndexComparer<T>: IComparer<T>
  {
    private IList<T> myList;

    public IndexComparer(IList<T> arrayList)
    {
      this.myList = arrayList;
    }

    public int Compare(T x, T y)
    {
      return this.myList.IndexOf(x) - this.myList.IndexOf(y);
    }
  }
}
