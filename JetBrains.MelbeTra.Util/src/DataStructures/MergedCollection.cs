/*
 * Presents two collections or sequences as one without copying them. MergedCollection is a
 * read-only view whose Count and Contains combine those of its two parts. MergedEnumerator walks
 * the first source to its end and then the second, and MergedEnumerable creates a new
 * MergedEnumerator for each enumeration. An element found in both sources is not merged and
 * appears twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class MergedCollection<T> : ICollection<T>
  {
    readonly ICollection<T> myCollection1;
    readonly ICollection<T> myCollection2;

    /// <summary>
    /// Only references are kept, so later changes to either collection show through the view.
    /// </summary>
    public MergedCollection(ICollection<T> collection1, ICollection<T> collection2)
    {
      myCollection1 = collection1;
      myCollection2 = collection2;
    }

    public void Add(T item)
    {
      // The view is read-only, as IsReadOnly reports, and every mutator throws.
      throw new NotSupportedException();
    }

    public void Clear()
    {
      throw new NotSupportedException();
    }

    public bool Remove(T item)
    {
      throw new NotSupportedException();
    }

    public bool Contains(T item)
    {
      return myCollection1.Contains(item) || myCollection2.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      myCollection1.CopyTo(array, arrayIndex);
      // The second collection starts right after the first one's elements. Example: with counts 3
      // and 2 and arrayIndex 1, the first collection fills slots 1–3 and the second fills slots
      // 4–5.
      myCollection2.CopyTo(array, arrayIndex + myCollection1.Count);
    }

    public int Count
    {
      get { return myCollection1.Count + myCollection2.Count; }
    }

    public bool IsReadOnly
    {
      get { return true; }
    }

    public IEnumerator<T> GetEnumerator()
    {
      return new MergedEnumerator<T>(myCollection1, myCollection2);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  public class MergedEnumerator<T> : IEnumerator<T>
  {
    readonly IEnumerable<T> myEnumerable1;
    readonly IEnumerable<T> myEnumerable2;
    IEnumerator<T> myCurrentEnumerator;
    /// <summary>
    /// 0 while enumerating the first source, 1 after switching to the second.
    /// </summary>
    int myCurrentEnumeratorIndex;

    public MergedEnumerator(IEnumerable<T> enumerable1, IEnumerable<T> enumerable2)
    {
      myEnumerable1 = enumerable1;
      myEnumerable2 = enumerable2;
      // Reset creates the first source's enumerator, so myCurrentEnumerator is never null after
      // construction.
      Reset();
    }

    #region Implementation of IEnumerator<T>

    public T Current
    {
      get { return myCurrentEnumerator.Current; }
    }

    object IEnumerator.Current
    {
      get { return Current; }
    }

    void IDisposable.Dispose()
    {
      // Only the active enumerator is disposed here. The first one was already disposed when
      // MoveNext switched to the second.
      myCurrentEnumerator.Dispose();
    }

    public bool MoveNext()
    {
      if (myCurrentEnumerator.MoveNext())
        return true;

      // Already on the second source, so its end is the end of the whole sequence.
      if (myCurrentEnumeratorIndex == 1)
        return false;

      myCurrentEnumerator.Dispose();
      myCurrentEnumerator = myEnumerable2.GetEnumerator();
      myCurrentEnumeratorIndex = 1;
      // If the second source is empty, this returns false straight away.
      return myCurrentEnumerator.MoveNext();
    }

    public void Reset()
    {
      if (myCurrentEnumerator != null)
        myCurrentEnumerator.Dispose();
      myCurrentEnumerator = myEnumerable1.GetEnumerator();
      myCurrentEnumeratorIndex = 0;
    }

    #endregion
  }

  public class MergedEnumerable<T> : IEnumerable<T>
  {
    readonly IEnumerable<T> myEnumerable1;
    readonly IEnumerable<T> myEnumerable2;

    public MergedEnumerable(IEnumerable<T> enumerable1, IEnumerable<T> enumerable2)
    {
      this.myEnumerable1 = enumerable1;
      this.myEnumerable2 = enumerable2;
    }

    public IEnumerator<T> GetEnumerator()
    {
      return new MergedEnumerator<T>(myEnumerable1, myEnumerable2);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
