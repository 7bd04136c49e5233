/*
 * Chains comparers so the first nonzero result decides and later ones only break ties; with no
 * comparers, all pairs compare equal.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  // Multi comparer: aka queued
  public class QueuedComparer : IComparer
  {
    private IComparer[] myComparers;

    public QueuedComparer(params IComparer[] comparers)
    {
      if(comparers == null)
      {
        throw new ArgumentNullException("comparers");
      }
      // The caller's array is kept, not copied, so later changes to it show here.
      myComparers = comparers;      
    }

    public int Compare(object x, object y)
    {
      for (int i = 0; i < myComparers.Length; i++)
      {
        IComparer comparer = myComparers[i];
        int result = comparer.Compare(x, y);
        if (result != 0)
          return result;
      }
      return 0;
    }
  }
}
