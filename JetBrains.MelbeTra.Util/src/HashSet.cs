/*
 * Sets built on a hash table whose keys are the elements and whose values are all null.
 * Membership, insertion and removal are each a single table operation, and adding an element
 * already present changes nothing. The non-generic set wraps a Hashtable and the generic one a
 * Dictionary. Both enumerate the table's keys, so iteration order follows the table, not
 * insertion. Bulk operations such as AddAll, RemoveAll, ContainsAll and RetainAll loop over the
 * single-element methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace JetBrains.MelbeTra.Util
{
  [Serializable]
  [Obsolete("Use HashSet<T> instead")]
  public class HashSet : ICollection, ICloneable
  {
    /// <summary>
    /// Keys are the set's elements; the values are always null and carry no meaning.
    /// </summary>
    private Hashtable myHashtable;

    public HashSet(int capacity)
    {
      myHashtable = new Hashtable(capacity);
    }

    /// <summary>
    /// Builds a set with default hashing and equality from any sequence. Duplicates in the sequence
    /// collapse to one element.
    /// </summary>
    public static HashSet Create<T>(IEnumerable<T> enumerable)
    {
      HashSet result = new HashSet();
      foreach (T o in enumerable)
        result.Add(o);
      return result;
    }

    /// <summary>
    /// Lets callers supply their own hashing and equality, for example a case-insensitive pair for
    /// string elements.
    /// </summary>
    public HashSet(IHashCodeProvider provider, IComparer comparer)
    {
      myHashtable = new Hashtable(provider, comparer);
    }

    public HashSet()
    {
      myHashtable = new Hashtable();
    }

    /// <summary>
    /// Used by Clone to wrap a table that has already been copied.
    /// </summary>
    private HashSet(Hashtable hashtable)
    {
      myHashtable = hashtable;
    }

    /// <summary>
    /// Pre-sizes the table to the source count. A source that contains duplicates just leaves spare
    /// capacity.
    /// </summary>
    public HashSet(ICollection other)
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
      // Indexer assignment is used instead of Hashtable.Add, which throws on a duplicate key, so
      // repeated adds are a no-op.
      myHashtable[o] = null;
    }

    public void AddAll(ICollection other)
    {
      foreach (object o in other)
      {
        Add(o);
      }
    }

    public void Remove(object o)
    {
      myHashtable.Remove(o);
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
    }

    public void RemoveAll(ICollection otherCollection)
    {
      foreach (object o in otherCollection)
      {
        Remove(o);
      }
    }

    /// <summary>
    /// Removes every element the other set lacks. A snapshot from ToArray is iterated because
    /// removing from the Hashtable while enumerating its keys would make the enumerator throw.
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

    /// <summary>
    /// Two sets are equal when their counts match and every element here is contained in the other,
    /// judged by the other set's hashing and equality. For example, {1,2} equals {2,1} but not
    /// {1,2,3}.
    /// </summary>
    public override bool Equals(object obj)
    {
      HashSet other = obj as HashSet;
      if (other == null)
        return false;
      if (other.Count != Count)
        return false;
      foreach (object o in this)
      {
        if (!other.Contains(o))
          return false;
      }
      return true;
    }

    #region ICollection Members

    public IEnumerator GetEnumerator()
    {
      return myHashtable.Keys.GetEnumerator();
    }

    public int Count
    {
      get { return myHashtable.Count; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Writes Count elements starting at index, so the target array needs that much room past
    /// index.
    /// </summary>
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
    /// Hashtable.Clone is a shallow copy: the new set gets its own table but shares the element
    /// objects.
    /// </summary>
    public HashSet Clone()
    {
      return new HashSet((Hashtable) myHashtable.Clone());
    }

    #endregion

    /// <summary>
    /// Builds an array whose element type is t. Every element must be assignable to t, or SetValue
    /// throws.
    /// </summary>
    public Array ToArray(Type t)
    {
      ICollection keys = myHashtable.Keys;
      Array array = Array.CreateInstance(t, keys.Count);
      int index = 0;
      foreach (object key in keys)
      {
        array.SetValue(key, index++);
      }
      return array;
    }
  }

  public class HashSet<T> : ICollection<T>
  {
    /// <summary>
    /// The values are always null; the dictionary is used only for its keys and its comparer.
    /// </summary>
    private Dictionary<T, object> myTable;

    public HashSet(int capacity)
    {
      myTable = new Dictionary<T, object>(capacity);
    }

    public HashSet(IEqualityComparer<T> equalityComparer)
    {
      myTable = new Dictionary<T, object>(equalityComparer);
    }

    public HashSet()
    {
      myTable = new Dictionary<T, object>();
    }

    public HashSet([NotNull] ICollection<T> other)
      : this(other.Count)
    {
      AddAll(other);
    }

    public bool IsEmpty
    {
      get { return myTable.Count == 0; }
    }

    public bool Contains([NotNull] T o)
    {
      return myTable.ContainsKey(o);
    }

    public void Add([NotNull] T o)
    {
      // Assigning through the indexer makes a repeated add a no-op rather than an exception.
      myTable[o] = null;
    }

    public void AddAll([NotNull] ICollection<T> other)
    {
      foreach (T o in other)
      {
        Add(o);
      }
    }

    /// <summary>
    /// Returns true only if the element was present and has been removed.
    /// </summary>
    public bool Remove([NotNull] T o)
    {
      return myTable.Remove(o);
    }

    public bool ContainsAll([NotNull] ICollection<T> otherCollection)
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
      myTable.Clear();
    }

    public void RemoveAll([NotNull] ICollection<T> otherCollection)
    {
      foreach (T o in otherCollection)
      {
        Remove(o);
      }
    }

    /// <summary>
    /// Iterates a snapshot from ToArray so that removals do not disturb the dictionary while its
    /// keys are being enumerated.
    /// </summary>
    public void RetainAll(HashSet<T> otherSet)
    {
      // This is not efficient
      foreach (T o in ToArray())
      {
        if (!otherSet.Contains(o))
          Remove(o);
      }
    }

    /// <summary>
    /// The order follows the dictionary's key order, not insertion order.
    /// </summary>
    public T[] ToArray()
    {
      T[] result = new T[myTable.Keys.Count];
      myTable.Keys.CopyTo(result, 0);
      return result;
    }
    
    public override bool Equals(object obj)
    {
      HashSet<T> other = obj as HashSet<T>;
      if (other == null)
        return false;
      if (other.Count != Count)
        return false;
      foreach (T o in this)
      {
        if (!other.Contains(o))
          return false;
      }
      return true;
    }

    #region ICollection Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      throw new InvalidOperationException();
    }

    public IEnumerator<T> GetEnumerator()
    {
      return myTable.Keys.GetEnumerator();
    }

    public int Count
    {
      get { return myTable.Count; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Writes Count elements from arrayIndex onward in enumeration order, so the array needs that
    /// much room.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
      foreach (T o in this)
      {
        array.SetValue(o, arrayIndex);
        arrayIndex++;
      }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public object SyncRoot
    {
      get { return null; }
    }

    #endregion

    /// <summary>
    /// The copy uses the same comparer as this set.
    /// </summary>
    public HashSet<T> Clone()
    {
      // The elements are re-added one by one, so the copy has its own table but shares the element
      // objects.
      HashSet<T> result = new HashSet<T>(myTable.Comparer);
      result.AddAll(this);
      return result;
    }
  }
}
