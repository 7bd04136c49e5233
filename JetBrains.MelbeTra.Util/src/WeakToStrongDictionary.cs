/*
 * Maps keys held through weak reference wrappers to strongly held values, so a key object can be
 * collected while its entry and value stay in the table. Each lookup, store, removal or
 * containment test wraps the given key in a new wrapper, so finding an entry depends on how that
 * wrapper type compares and hashes. Entries whose key is gone remain, and count, until
 * ClearDeadElements removes them; Keys lists only live keys while Values still includes the values
 * of dead ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Util
{
  public class WeakToStrongDictionary<TKey, TValue> where TKey : class
  {
    private Dictionary<WeakReference<TKey>, TValue> myData;

    public WeakToStrongDictionary()
    {
      myData = new Dictionary<WeakReference<TKey>, TValue>();
    }

    public WeakToStrongDictionary(int size)
    {
      myData = new Dictionary<WeakReference<TKey>, TValue>(size);
    }

    public TValue this[TKey key]
    {
      get
      {
        // Null keys are refused on get and set with InvalidOperationException rather than being
        // wrapped.
        if (key == null)
          throw new InvalidOperationException("WeakToStrongHashtable.get_Item");
        return myData[new WeakReference<TKey>(key)];
      }
      set
      {
        if (key == null)
          throw new InvalidOperationException("WeakToStrongHashtable.set_Item");
        myData[new WeakReference<TKey>(key)] = value;
      }
    }

    public void Remove(TKey key)
    {
      myData.Remove(new WeakReference<TKey>(key));
    }

    public void Clear()
    {
      myData.Clear();
    }

    /// <summary>
    /// Builds a new list, so a returned Keys collection does not change when the table changes
    /// later.
    /// </summary>
    private static ICollection<TKey> MakeStrongCollection(IEnumerable enumerable)
    {
      List<TKey> rv = new List<TKey>();
      foreach (WeakReference<TKey> weak in enumerable)
      {
        TKey key = weak.Target;
        if (key != null)
          rv.Add(key);
      }
      return rv;
    }

    public ICollection<TValue> Values
    {
      get { return myData.Values; }
    }

    public ICollection<TKey> Keys
    {
      get { return MakeStrongCollection(myData.Keys); }
    }

    public void ClearDeadElements()
    {
      List<WeakReference<TKey>> myKeysToRemove = new List<WeakReference<TKey>>();
      // Can't remove elements when iterating foreach over KeysCollection
      foreach (WeakReference<TKey> weak in myData.Keys)
      {
        if (weak.Target == null)
          myKeysToRemove.Add(weak);
      }
      
      foreach(WeakReference<TKey> key in myKeysToRemove)
        myData.Remove(key);
    }

    public bool ContainsKey(TKey key)
    {
      return myData.ContainsKey(new WeakReference<TKey>(key));
    }

    public int Count
    {
      get { return myData.Count; }
    }
  }
}
