/*
 * Reverses the order of a wrapped comparer by negating its result, so a sort using it runs
 * backwards.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  public class ReverseComparer : IComparer
  {
    private IComparer myComparer;

    public ReverseComparer(IComparer comparer)
    {
      if(comparer == null)
      {
        throw new ArgumentNullException("comparer");
      }
      myComparer = comparer;
    }

    public int Compare(object x, object y)
    {
      return -myComparer.Compare(x, y);
    }

  }
}
