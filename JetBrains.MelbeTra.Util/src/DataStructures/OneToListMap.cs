/*
 * Maps each key to a growable list of values, which may repeat, using one dictionary of List
 * instances. AddValue and AddValueRange create a key's list on first use, and RemoveValue drops
 * the key once its list is empty, so Count is the number of keys. The indexer and
 * GetValuesCollection return read-only wrappers, while enumeration exposes the stored lists
 * themselves.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JetBrains.MelbeTra.Util.DataStructures
{
  public class OneToListMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
  {
    private Dictionary<TKey, List<TValue>> myMap;

    public OneToListMap(IEqualityComparer<TKey> equalityComparer)
    {
      myMap = new Dictionary<TKey, List<TValue>>(equalityComparer);
    }

    public OneToListMap(int capacity)
    {
      myMap = new Dictionary<TKey, List<TValue>>(capacity);
    }
    
    public OneToListMap()
    {
      myMap = new Dictionary<TKey, List<TValue>>();
    }

    public int Count
    {
      get { return myMap.Count; }
    }

    public void Clear()
    {
      myMap.Clear();
    }

    public ICollection<TKey> Keys
    {
      get { return myMap.Keys; }
    }

    public IList<TValue> this[TKey key]
    {
      get
      {
        List<TValue> valueList;
        if (!myMap.TryGetValue(key, out valueList))
          return EmptyArray<TValue>.Instance;

        // A read-only wrapper over the live list. Later AddValue calls show through it, but
        // callers cannot change it.
        return valueList.AsReadOnly();
      }
    }

    public void AddValue(TKey key, TValue value)
    {
      List<TValue> existingList = GetValues(key);
      if (existingList == null)
      {
        existingList = new List<TValue>();
        myMap[key] = existingList;
      }
      existingList.Add(value);
    }

    public void AddValueRange(TKey key, IEnumerable<TValue> list)
    {
      List<TValue> existingList = GetValues(key);
      if (existingList == null)
      {
        existingList = new List<TValue>();
        myMap[key] = existingList;
      }
      // An empty sequence still creates and stores an empty list for the key.
      existingList.AddRange(list);
    }

    public void RemoveValue(TKey key, TValue value)
    {
      IList<TValue> existingList = GetValues(key);
      Logger.Assert(existingList != null);

      // List.Remove removes only the first match when a value occurs more than once.
      bool removed = existingList.Remove(value);
      Logger.Assert(removed);

      // Dropping the emptied list keeps Count equal to the number of keys that have values.
      if (existingList.Count == 0) RemoveKey(key);
    }

    public void RemoveKey(TKey key)
    {
      myMap.Remove(key);
    }

    public bool ContainsKey(TKey key)
    {
      return myMap.ContainsKey(key);
    }

    public bool ContainsValue(TValue value)
    {
      // Checks every key's list in turn, so the cost grows with the total number of values.
      foreach (KeyValuePair<TKey, IList<TValue>> pair in this)
      {
        if (pair.Value.Contains(value))
          return true;
      }
      return false;
    }

    public bool ContainsPair(TKey key, TValue value)
    {
      IList<TValue> existingList = GetValues(key);
      return existingList != null && existingList.Contains(value);
    }

    private List<TValue> GetValues(TKey key)
    {
      List<TValue> list;
      if (!myMap.TryGetValue(key, out list))
        return null;
      return list;
    }

    /// <summary>
    /// Returns a READ ONLY collection of the values mapped to the specified key.
    /// </summary>
    public ReadOnlyCollection<TValue> GetValuesCollection(TKey key)
    {
      var valueList = GetValues(key);
      // A missing key gives a wrapper over a new empty list instead of null.
      return (valueList != null ? valueList : new List<TValue>()).AsReadOnly();
    }

    public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator()
    {
      foreach (KeyValuePair<TKey, List<TValue>> pair in myMap)
      {
        // The stored List is handed out as an IList, so callers of the enumerator can change it.
        yield return new KeyValuePair<TKey, IList<TValue>>(pair.Key, pair.Value);
      }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      // Enumerates the dictionary directly, so non-generic callers get pairs with List values
      // rather than the IList pairs of the generic enumerator.
      return ((System.Collections.IEnumerable)myMap).GetEnumerator();
    }

    public void ClearKey(TKey key)
    {
      // Empties the list but keeps the key, so ContainsKey stays true. A missing key makes the
      // Dictionary indexer throw KeyNotFoundException.
      myMap[key].Clear();
    }
  }
}
