/*
 * Holds items through EquableWeakReference entries so the list does not keep them alive.
 * Enumeration, First and Last skip entries whose targets are gone, while dead entries are purged
 * only by ClearInvalidReferences, which Add calls when the list is at capacity and Count calls on
 * every read. Remove and Contains wrap the item in a new reference and rely on its Equals, which
 * matches by saved hash and live target. Clone copies the entry list, so clones share the
 * reference objects but not the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
  public class WeakList<T> : IEnumerable<T>, ICloneable
    where T: class
  {
    private List<EquableWeakReference> myList;

    public WeakList()
    {
      myList = new List<EquableWeakReference>();
    }

    WeakList(WeakList<T> list)
    {
      myList = new List<EquableWeakReference>(list.myList);
    }

    public void Add(T item)
    {
      // Purging before a full list grows lets dead slots be reused instead of enlarging the
      // capacity.
      if (myList.Capacity == myList.Count)
      {
        ClearInvalidReferences();
      }
      myList.Add(new EquableWeakReference(item));
    }

    public void Remove(T item)
    {
      myList.Remove(new EquableWeakReference(item));
    }

    public bool Contains(T item)
    {
      return myList.Contains(new EquableWeakReference(item));
    }

    public void Clear()
    {
      myList.Clear();
    }

    public Array ToArray(Type t)
    {
      ArrayList x = new ArrayList();
      foreach (T item in this)
      {
        x.Add(item);
      }
      return x.ToArray(t);
    }

    public IEnumerator GetEnumerator()
    {
      return new WeakReferenceEnumerator(myList.GetEnumerator());
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return new WeakReferenceEnumerator(myList.GetEnumerator());
    }

    private class WeakReferenceEnumerator : IEnumerator<T>
    {
      private readonly IEnumerator<EquableWeakReference> myEnumerator;
      private T myCurrent = null;

      public WeakReferenceEnumerator(IEnumerator<EquableWeakReference> enumerator)
      {
        myEnumerator = enumerator;
      }

      public void Reset()
      {
        myCurrent = null;
        myEnumerator.Reset();
      }

      object IEnumerator.Current
      {
        get { return Current; }
      }

      public T Current
      {
        get { return myCurrent; }
      }

      /// <summary>
      /// Skips entries whose target is gone; holding the target in myCurrent keeps it alive until
      /// the next move.
      /// </summary>
      public bool MoveNext()
      {
        myCurrent = null;
        while(myCurrent == null)
        {
          if(!myEnumerator.MoveNext())
          {
            return false;
          }
          myCurrent = (T) myEnumerator.Current.Target;
        }
        return true;
      }

      public void Dispose() {}
    }

    public int Count
    {
      get
      {
        ClearInvalidReferences();
        return myList.Count;
      }
    }

    public T First
    {
      get
      {
        for (int i = 0; i < myList.Count; i++)
        {
          T t = (T)myList[i].Target;
          if (t != null)
          {
            return t;
          }
        }
        return null;
      }
    }
    
    public T Last
    {
      get
      {
        for (int i = myList.Count - 1; i >= 0; i--)
        {
          T t = (T)myList[i].Target;
          if (t != null)
          {
            return t;
          }
        }
        return null;
      }
    }
    
    /// <summary>
    /// Compacts in place and keeps order: for [a, dead, b], b is copied to index 1, to ends at 2,
    /// and RemoveRange(2, 1) cuts the tail.
    /// </summary>
    public void ClearInvalidReferences()
    {
      int from, to;
      int listCount = myList.Count;
      from = to = 0;
      while(from < listCount)
      {
        EquableWeakReference item = myList[from];
        if (item != null && item.IsAlive)
        {
          if (from != to)
          {
            myList[to] = item;
          }
          to++;
        }
        from++;
      }
      myList.RemoveRange(to, listCount - to);
    }

    /// <summary>
    /// Returns true at the first null or dead entry; unlike Count it does not purge.
    /// </summary>
    public bool HasInvaldReferences()
    {
      foreach(EquableWeakReference item in myList)
      {
        if (item == null || !item.IsAlive)
        {
          return true;
        }  
      }
      return false;
    }

    public Object Clone()
    {
      return new WeakList<T>(this);
    }
  }
}
