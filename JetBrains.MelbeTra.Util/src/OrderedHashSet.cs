/*
 * Insertion-ordered sets in which a hash table or set answers membership while a parallel list
 * keeps elements in the order they were first added. Add appends to the list only when the element
 * is absent, so the list holds no duplicates and its length equals Count. Remove deletes from
 * both, and enumeration, ToArray and CopyTo follow list order. Re-adding an existing element does
 * not move it: adding a, b, a gives [a, b], while removing a and adding it again gives [b, a].
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace JetBrains.MelbeTra.Util
{
  [Obsolete("Use OrderedHashSet<T>")]
  public class OrderedHashSet : ICollection, ICloneable
  {
    /// <summary>
    /// The membership index; the value stored for each key is null.
    /// </summary>
    private Hashtable myHashtable;
    /// <summary>
    /// Elements in insertion order; this list must hold exactly the keys of myHashtable.
    /// </summary>
    private ArrayList myList;

    public OrderedHashSet(int capacity)
    {
      myHashtable = new Hashtable(capacity);
      myList = new ArrayList(capacity);
    }

    public OrderedHashSet(IHashCodeProvider provider, IComparer comparer)
    {
      myHashtable = new Hashtable(provider, comparer);
      myList = new ArrayList();
    }

    public OrderedHashSet()
    {
      myHashtable = new Hashtable();
      myList = new ArrayList();
    }

    private OrderedHashSet(Hashtable hashtable, ArrayList list)
    {
      myHashtable = hashtable;
      myList = list;
    }

    public OrderedHashSet(ICollection other)
      : this(other.Count)
    {
      AddAll(other);
    }

    public bool IsEmpty
    {
      get { return myHashtable.Count == 0; }
    }

    public bool Contains(object o)
    {
      return myHashtable.ContainsKey(o);
    }

    public void Add(object o)
    {
      // Checking membership first keeps the list free of duplicates.
      if (!Contains(o))
      {
        myHashtable[o] = null;
        myList.Add(o);
      }
    }

    public void AddAll(ICollection other)
    {
      foreach (object o in other)
      {
        Add(o);
      }
    }

    /// <summary>
    /// ArrayList.Remove scans the list, so removal takes time linear in the set size. Removing an
    /// absent element changes neither collection.
    /// </summary>
    public void Remove(object o)
    {
      myHashtable.Remove(o);
      myList.Remove(o);
    }

    public bool ContainsAll(ICollection otherCollection)
    {
      foreach (object o in otherCollection)
      {
        if (!Contains(o))
          return false;
      }
      return true;
    }

    public void Clear()
    {
      myHashtable.Clear();
      myList.Clear();
    }

    public void RemoveAll(ICollection otherCollection)
    {
      foreach (object o in otherCollection)
      {
        Remove(o);
      }
    }

    /// <summary>
    /// Takes the non-generic HashSet. It iterates a snapshot from ToArray because removing from
    /// myList during enumeration would make the list's enumerator throw.
    /// </summary>
    public void RetainAll(HashSet otherSet)
    {
      // This is not efficient
      foreach (object o in ToArray())
      {
        if (!otherSet.Contains(o))
          Remove(o);
      }
    }

    public object[] ToArray()
    {
      ArrayList result = new ArrayList(Count);
      foreach (object o in this)
      {
        result.Add(o);
      }
      return result.ToArray();
    }

    #region ICollection Members

    public IEnumerator GetEnumerator()
    {
      return myList.GetEnumerator();
    }

    /// <summary>
    /// Count comes from the hash table, which under the invariant equals the list length.
    /// </summary>
    public int Count
    {
      get { return myHashtable.Count; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    public void CopyTo(Array array, int index)
    {
      int current = index;
      foreach (object o in this)
      {
        array.SetValue(o, current);
        current++;
      }
    }

    public object SyncRoot
    {
      get { return null; }
    }

    #endregion

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Both collections are shallowly copied, so the clone's membership and order can change
    /// independently of this set while sharing the element objects.
    /// </summary>
    public OrderedHashSet Clone()
    {
      return new OrderedHashSet((Hashtable) myHashtable.Clone(), (ArrayList) myList.Clone());
    }

    #endregion

    /// <summary>
    /// The array's element type is t. Elements are written in insertion order, and each must be
    /// assignable to t.
    /// </summary>
    public Array ToArray(Type t)
    {
      ICollection elements = myList;
      Array array = Array.CreateInstance(t, elements.Count);
      int index = 0;
      foreach (object element in elements)
      {
        array.SetValue(element, index++);
      }
      return array;
    }
  }

  public class OrderedHashSet<T> : ICollection<T>
  {
    /// <summary>
    /// Answers membership; myList holds the same elements in insertion order.
    /// </summary>
    private HashSet<T> myHashSet;
    private List<T> myList;

    public OrderedHashSet(int capacity)
    {
      myHashSet = new HashSet<T>(capacity);
      myList = new List<T>(capacity);
    }

    public OrderedHashSet()
    {
      myHashSet = new HashSet<T>();
      myList = new List<T>();
    }

    private OrderedHashSet(HashSet<T> hashSet, List<T> list)
    {
      myHashSet = hashSet;
      myList = list;
    }

    public OrderedHashSet(ICollection<T> other) : this(other.Count)
    {
      AddAll(other);
    }

    public bool Contains(T o)
    {
      return myHashSet.Contains(o);
    }

    /// <summary>
    /// Copies in insertion order straight from the list.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
      myList.CopyTo(array, arrayIndex);
    }

    public void Add(T o)
    {
      if (!Contains(o))
      {
        myHashSet.Add(o);
        myList.Add(o);
      }
    }

    public void AddAll(ICollection<T> other)
    {
      foreach (T o in other)
      {
        Add(o);
      }
    }

    public bool Remove(T o)
    {
      // The list is touched only when the set held the element, which avoids a linear scan for
      // absent elements.
      bool result = myHashSet.Remove(o);
      if (result)
        myList.Remove(o);
      return result;
    }

    public bool ContainsAll(ICollection<T> otherCollection)
    {
      foreach (T o in otherCollection)
      {
        if (!Contains(o))
          return false;
      }
      return true;
    }

    public void Clear()
    {
      myHashSet.Clear();
      myList.Clear();
    }

    public void RemoveAll(ICollection<T> otherCollection)
    {
      foreach (T o in otherCollection)
      {
        Remove(o);
      }
    }

    public T[] ToArray()
    {
      return myList.ToArray();
    }

    #region ICollection Members

    /// <summary>
    /// This public method returns a non-generic enumerator, so a foreach over this class sees
    /// elements as object and casts them to T. Callers going through IEnumerable&lt;T&gt; get the
    /// typed enumerator further down.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return myList.GetEnumerator();
    }

    public int Count
    {
      get
      {
        return myHashSet.Count;
      }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    public void CopyTo(Array array, int index)
    {
      int current = index;
      foreach (T o in this)
      {
        array.SetValue(o, current);
        current++;
      }
    }

    public object SyncRoot
    {
      get { return null; }
    }

    #endregion

    public Array ToArray(Type t)
    {
      ICollection elements = myList;
      Array array = Array.CreateInstance(t, elements.Count);
      int index = 0;
      foreach (object element in elements)
      {
        array.SetValue(element, index++);
      }
      return array;
    }

    #region IEnumerable<T> Members

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return myList.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// Indexes into insertion order, so ElementAt(0) is the earliest element still present. An
    /// index outside 0..Count-1 throws from the list.
    /// </summary>
    public T ElementAt(int index)
    {
      return myList[index];
    }
  }
}
