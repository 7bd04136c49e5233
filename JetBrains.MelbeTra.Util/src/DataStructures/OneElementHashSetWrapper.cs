/*
 * Holds a set of non-null references, storing a lone element in a field and creating a HashSet
 * only when a second, distinct element is added. Remove falls back to the field when the set
 * shrinks to one element. No HashSet and a null field means empty, which is also the struct's
 * default value. Because it is a struct, each copy has its own field but shares the HashSet
 * reference, so a change made through one copy need not show in another.
 */
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public struct OneElementHashSetWrapper<T> : ICollection<T>
    where T : class
  {
    HashSet<T> myHashSet;
    T myOneElement;

    public void Add(T o)
    {
      Logger.Assert(o != null);

      // Re-adding an equal element in single mode just overwrites the field, which keeps set
      // semantics without a HashSet.
      if (myHashSet == null && (myOneElement == null || myOneElement.Equals(o)))
      {
        myOneElement = o;
        return;
      }

      if (myHashSet == null)
      {
        // The new set is seeded with the lone element before the second, distinct one is added.
        myHashSet = new HashSet<T>();
        myHashSet.Add(myOneElement);
      }
      myHashSet.Add(o);
    }

    public void Clear()
    {
      myHashSet = null;
      myOneElement = null;
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      foreach (T v in this)
      {
        array[arrayIndex++] = v;
      }
    }

    public int Count
    {
      get
      {
        if (myHashSet != null)
          return myHashSet.Count;
        // In single mode a null field means the set is empty.
        return myOneElement != null ? 1 : 0;
      }
    }

    public bool Contains(T o)
    {
      Logger.Assert(o != null);
      if (myHashSet == null)
        return object.Equals(myOneElement, o);
      return myHashSet.Contains(o);
    }

    public IEnumerator<T> GetEnumerator()
    {
      if (myHashSet == null)
      {
        if (myOneElement != null)
          return new ArrayEnumerator<T>(new[] { myOneElement });
        return EmptyEnumerator<T>.INSTANCE;
      }
      return myHashSet.GetEnumerator();
    }

    public T[] ToArray()
    {
      if (myHashSet == null)
      {
        if (myOneElement != null)
          return new[] { myOneElement };
        return EmptyArray<T>.Instance;
      }
      return myHashSet.ToArray();
    }

    public bool IsEmpty
    {
      get
      {
        return myHashSet == null && myOneElement == null;
      }
    }

    public bool Remove(T v)
    {
      if (myHashSet != null)
      {
        bool result = myHashSet.Remove(v);
        // Example: removing a from {a, b} leaves {b}, so b moves back into myOneElement and the
        // HashSet is dropped.
        if (myHashSet.Count == 1)
        {
          IEnumerator<T> enumerator = myHashSet.GetEnumerator();
          enumerator.MoveNext();
          this.myOneElement = enumerator.Current;
          myHashSet = null;
        }
        return result;
      }
      // In single mode only an equal element is cleared. Any other value leaves the set unchanged
      // and returns false.
      if (object.Equals(myOneElement, v))
      {
        myOneElement = null;
        return true;
      }
      return false;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      if (myHashSet == null)
      {
        if (myOneElement != null)
          yield return myOneElement;
      }
      else
      {
        foreach (T t in myHashSet)
        {
          yield return t;
        }
      }
    }
  }
}
